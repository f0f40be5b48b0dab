using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// Starts stand-in devices (stubs/rwdevice) for a test collection and stops them at its end:
    /// Sftp48 is an RW20 on firmware 4.8 with SFTP, Ftp45 an older RW20 with FTP, Ftp44 an RW10 with
    /// FTP (after the addresses the network search tests use).
    /// </summary>
    public class DeviceFixture : IDisposable
    {
        // RWADMIN_DEVICE_BASE moves the devices to other loopback addresses, for runs side by side.
        private static readonly int Base = int.Parse(Environment.GetEnvironmentVariable("RWADMIN_DEVICE_BASE") ?? "2");
        public static readonly string Sftp48 = "127.0.0." + Base;
        public static readonly string Ftp45 = "127.0.0." + (Base + 1);
        public static readonly string Ftp44 = "127.0.0." + (Base + 4);
        public const string Sftp48Password = "Sftp48-pw";
        public const string Ftp45Password = "Ftp45-pw";
        public const string Ftp44Password = "Ftp44-pw";

        public DeviceFixture()
        {
            // The test runner's application domain gives BaseDirectory without its final
            // separator, so the code's BaseDirectory + @"Data\..." names "<folder>Data": link that
            // name to the output's Data folder, as the program finds it.
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDirectory.EndsWith("/") && !Directory.Exists(baseDirectory + "Data"))
                Process.Start("ln", "-s \"" + Path.Combine(baseDirectory, "Data") + "\" \"" + baseDirectory + "Data\"").WaitForExit();
            Start(Sftp48, "RW20", "4.8.1.0", Sftp48Password, "sftp");
            Start(Ftp45, "RW20", "4.5.0.1", Ftp45Password, "ftp");
            Start(Ftp44, "RW10", "4.4.0.2", Ftp44Password, "ftp");
        }

        public static string RepositoryRoot
        {
            get
            {
                DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
                    folder = folder.Parent;
                return folder.FullName;
            }
        }

        public static void Start(string ip, string model, string version, string password, string transfer)
        {
            Stop(ip);
            Run("start", ip + " " + model + " " + version + " " + password + " " + transfer, true);
        }

        public static void Stop(string ip)
        {
            if (Directory.Exists("/tmp/rwdevice/" + ip))
                Run("stop", ip, false);
        }

        /// <summary>
        /// Reads a file of the device, as it stands in the device's copy.
        /// </summary>
        public static string ReadDeviceFile(string ip, string path)
        {
            return File.ReadAllText(Path.Combine("/tmp/rwdevice/" + ip, path.TrimStart('/')));
        }

        private static void Run(string script, string arguments, bool mustSucceed)
        {
            ProcessStartInfo info = new ProcessStartInfo("bash", Path.Combine(RepositoryRoot, "stubs/rwdevice/" + script) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (mustSucceed && process.ExitCode != 0)
                    throw new InvalidOperationException(script + " " + arguments + ": " + output);
            }
        }

        public void Dispose()
        {
            Stop(Sftp48);
            Stop(Ftp45);
            Stop(Ftp44);
        }
    }

    [CollectionDefinition("devices")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }
}
