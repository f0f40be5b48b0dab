/*
 * Runs ShellAccess and Helper against the local devices that the "devices" collection fixture
 * starts, so every test here shares those running devices and the files on them. Each test builds
 * a fresh ShellAccess from a fixture address and password and calls the methods the view models
 * use. It then checks the returned Response's OperationStatus and Result. Where the effect lands
 * on the device, the test reads it back with cat over ExecuteSimple or with
 * DeviceFixture.ReadDeviceFile, which reads the device's copy on local disk.
 */
using System.IO;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Services;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// The SSH-layer jobs of ShellAccess and Helper, as the view models call them, on stand-in devices.
    /// </summary>
    [Collection("devices")]
    public class ShellAccessTests
    {
        /// <summary>
        /// Each call returns a new object, so no test sees CommandResponse or other state left by
        /// another test.
        /// </summary>
        private static ShellAccess Sftp48()
        {
            return new ShellAccess(DeviceFixture.Sftp48, DeviceFixture.Sftp48Password, null);
        }

        private static ShellAccess Ftp45()
        {
            return new ShellAccess(DeviceFixture.Ftp45, DeviceFixture.Ftp45Password, null);
        }

        /// <summary>
        /// Trim drops surrounding whitespace, such as a final newline in the file, so the result
        /// compares equal to the exact text that was written.
        /// </summary>
        private static string Read(ShellAccess device, string path)
        {
            return device.ExecuteSimple("cat " + path).Result.Trim();
        }

        [Fact]
        public void ConnectionCheckTellsAWrongPasswordApart()
        {
            // The same flag is reused for both calls, so the second check proves CheckConnection
            // sets it to true on a bad password rather than keeping an earlier value.
            bool permissionDenied = false;
            Assert.True(Sftp48().CheckConnection(ref permissionDenied));
            Assert.False(permissionDenied);

            ShellAccess wrong = new ShellAccess(DeviceFixture.Sftp48, "not-the-password", null);
            Assert.False(wrong.CheckConnection(ref permissionDenied));
            Assert.True(permissionDenied);
            // A failed check also records ConnectionFailed on the object's CommandResponse,
            // alongside the false return.
            Assert.Equal(Status.ConnectionFailed, wrong.CommandResponse.OperationStatus);
        }

        [Fact]
        public void DeviceLogIsReadFromTheJettyOfItsFirmwareAndCleared()
        {
            // 4.8 keeps its logs under jetty-9-4-8, 4.5 under jetty-8-1-14, an RW10 under /var/log/tomcat.
            ShellAccess rw10 = new ShellAccess(DeviceFixture.Ftp44, DeviceFixture.Ftp44Password, null);
            // The three devices cover the three firmware and model cases, and each must pass
            // download, clear, download in that order.
            foreach (ShellAccess device in new[] { Sftp48(), Ftp45(), rw10 })
            {
                Response log = device.DownloadLog(MenuItemSelection.View_Admin_Log);
                Assert.Equal(Status.Success, log.OperationStatus);
                Assert.NotEqual(string.Empty, log.Result.Trim());

                Assert.Equal(Status.Success, device.ClearLog(MenuItemSelection.View_Admin_Log, string.Empty).OperationStatus);
                // The second download must come back empty, which shows that ClearLog emptied the
                // same file that DownloadLog reads for that firmware.
                log = device.DownloadLog(MenuItemSelection.View_Admin_Log);
                Assert.Equal(Status.Success, log.OperationStatus);
                Assert.Equal(string.Empty, log.Result.Trim());
            }
        }

        [Fact]
        public void AllLogsDownloadOverTheDevicesFileTransfer()
        {
            foreach (ShellAccess device in new[] { Sftp48(), Ftp45() })
            {
                Response response = device.DownloadAllLogs();
                Assert.Equal(Status.Success, response.OperationStatus);

                // As FrontPanelViewModel.DownloadAllLogsForDevice does it.
                Stream webStream = device.GetFileTransferProtocol().Result.Equals("ftp")
                    ? Helper.DownloadFileStreamFromServer(response.Result, "root", device.DeviceRootPassword, true)
                    : Helper.DownloadFileStreamFromServerUsingSFTP(response.Result.Replace("ftp://", "sftp://"), "root", device.DeviceRootPassword, true);
                string zip = Path.Combine(Path.GetTempPath(), "Device_" + device.Host + "_Logs.zip");
                using (FileStream file = File.Create(zip))
                    webStream.CopyTo(file);
                webStream.Close();

                // Only the size and the leading bytes of the downloaded file are checked; the
                // archive's entries are not opened.
                byte[] bytes = File.ReadAllBytes(zip);
                Assert.True(bytes.Length > 100);
                Assert.Equal(0x1f, bytes[0]);
                Assert.Equal(0x8b, bytes[1]);
            }
        }

        [Fact]
        public void RebootAndRebuildReachTheDevice()
        {
            ShellAccess device = Ftp45();
            Assert.Equal(Status.Success, device.RebootUnit().OperationStatus);
            Assert.Equal(Status.Success, device.RebuildUnit().OperationStatus);

            // The device records each request in this file, which is read from local disk rather
            // than over SSH.
            string messages = DeviceFixture.ReadDeviceFile(DeviceFixture.Ftp45, "home/root/log/messages");
            Assert.Contains("reboot requested", messages);
            Assert.Contains("rebuild requested", messages);
        }

        [Fact]
        public void PropertyIsWrittenWithTheCommandOfTheFirmware()
        {
            // 4.8 uses the 4.7+ scripts, 4.5 writes the conf files directly.
            foreach (ShellAccess device in new[] { Sftp48(), Ftp45() })
            {
                // "yes" is stored as "true" in ntp.conf, so UpdateProperty translates the value as
                // well as choosing the command for the firmware.
                Assert.Equal(Status.Success, device.UpdateProperty("roomname", "Board Room " + device.Host).OperationStatus);
                Assert.Equal(Status.Success, device.UpdateProperty("ntp", "yes").OperationStatus);

                // The host is appended so that each device gets its own name to read back.
                Assert.Equal("Board Room " + device.Host, Read(device, "/home/root/data/websign/name.conf"));
                Assert.Equal("true", Read(device, "/home/root/data/websign/ntp.conf"));
            }
        }

        [Fact]
        public void ClockTimeZoneAndNtpSyncFollowTheDeviceSettings()
        {
            ShellAccess device = Sftp48();
            // The text given to SetClock is echoed verbatim into the device's messages, which is
            // checked at the end.
            Assert.Equal(Status.Success, device.SetClock("12/14/2026 10:30:00").OperationStatus);
            // The time the sync sends when the type query failed: the device refuses it.
            Assert.Equal(Status.Failure, device.SetClock("").OperationStatus);
            Assert.Equal(Status.Success, device.SetTimeZone("Europe/London").OperationStatus);
            Assert.Equal("Europe/London", device.GetTimeZone().Result.Trim());

            // Once ntp is written as "no", CheckNTPServerSettings reads "false", the reverse of
            // the "yes" to "true" mapping.
            Assert.Equal(Status.Success, device.UpdateProperty("ntp", "no").OperationStatus);
            Assert.Equal("false", device.CheckNTPServerSettings().Result.Trim());
            Assert.Equal("false", device.CheckExchangeServerSettings().Result.Trim());
            Assert.Equal("false", device.CheckTimeFromServerServerSettings().Result.Trim());
            // The NTP address is read from the device and passed back to SycWithNTPClock, whose
            // log line must name it.
            string ntpServer = device.CheckNTPServerAddressSettings().Result.Trim();
            Assert.Equal(Status.Success, device.SycWithNTPClock(ntpServer).OperationStatus);

            string messages = DeviceFixture.ReadDeviceFile(DeviceFixture.Sftp48, "home/root/log/messages");
            Assert.Contains("clock set to 12/14/2026 10:30:00", messages);
            Assert.Contains("time sync with " + ntpServer, messages);
        }

        [Fact]
        public void ConfigurationOfTheMasterIsWrittenToTheSecondDevice()
        {
            ShellAccess master = Sftp48();
            ShellAccess slave = Ftp45();
            Assert.Equal(Status.Success, master.SetTimeZone("Asia/Tokyo").OperationStatus);

            // The master pushes first. The second device is then given the master's model,
            // address, password and transfer protocol, and the time zone set on the master just
            // before is the marker that the copy arrived.
            Assert.Equal(Status.Success, master.PushConfiguration().OperationStatus);
            Response written = slave.WritePushConfiguration("RW20", DeviceFixture.Sftp48, DeviceFixture.Sftp48Password, master.GetFileTransferProtocol().Result);
            Assert.Equal(Status.Success, written.OperationStatus);

            Assert.Equal("Asia/Tokyo", slave.GetTimeZone().Result.Trim());
        }

        [Fact]
        public void RootCertificateIsImportedAndTheKeystoreDownloaded()
        {
            ShellAccess device = Sftp48();
            // A one-line text file is enough for the device to accept the import.
            Assert.Equal(Status.Success, device.ExecuteSimple("echo test-certificate > /home/root/root.cer").OperationStatus);

            Assert.Equal(Status.Success, device.ImportRootCert("/home/root/root.cer", "RW20", "my root").OperationStatus);
            // The same alias twice is refused by keytool.
            Assert.Equal(Status.Failure, device.ImportRootCert("/home/root/root.cer", "RW20", "my root").OperationStatus);

            string keystore = Path.GetTempFileName();
            // The alias must appear in the downloaded keystore, which shows that the import
            // reached the file SCPDownload copies.
            Assert.Equal(Status.Success, device.SCPDownload(keystore, "/opt/java/lib/security/cacerts").OperationStatus);
            Assert.Contains("my root", File.ReadAllText(keystore));
        }

        [Fact]
        public void FileTransferIsSftpOnlyFromFirmware4605()
        {
            Assert.Equal("sftp", Sftp48().GetFileTransferProtocol().Result);
            ShellAccess older = Ftp45();
            Assert.Equal("ftp", older.GetFileTransferProtocol().Result);

            older.ExecuteSimple("echo sftp > /home/root/data/websign/File_Transfer_Protocol.conf");
            try
            {
                Assert.Equal("ftp", older.GetFileTransferProtocol().Result);
            }
            finally
            {
                // Restoring ftp keeps the other tests' FTP transfers to this device working.
                older.ExecuteSimple("echo ftp > /home/root/data/websign/File_Transfer_Protocol.conf");
            }
        }
    }
}
