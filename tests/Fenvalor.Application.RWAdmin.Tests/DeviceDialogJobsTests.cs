using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.StatusBarService.ViewModels;
using Unity;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    /// <summary>
    /// The jobs of the root password, device log, analytics and firmware dialogs on stand-in
    /// devices. UpdateRootPasswordViewModel, UpgradeFirmwareViewModel and AnalyticsViewModel hold
    /// WPF types and cannot load under Mono: their steps are run here with the classes they call.
    /// </summary>
    [Collection("devices")]
    public class DeviceDialogJobsTests
    {
        [Fact]
        public void RootPasswordChangesOnlyOnTheDeviceWhoseStoredPasswordIsRight()
        {
            const string newPassword = "N3w-Root~pw";
            // As UpdateRootPasswordViewModel.UpdateDevices, one shell per device with its stored password.
            Response good = new ShellAccess(DeviceFixture.Sftp48, DeviceFixture.Sftp48Password, null).UpdateProperty("rootloginpw", newPassword);
            // The password given for Ftp45 is wrong, so the update cannot log in: UpdateProperty
            // returns ConnectionFailed rather than throwing.
            Response wrong = new ShellAccess(DeviceFixture.Ftp45, "not-the-stored-one", null).UpdateProperty("rootloginpw", newPassword);
            try
            {
                Assert.Equal(Status.Success, good.OperationStatus);
                Assert.Equal(Status.ConnectionFailed, wrong.OperationStatus);

                // denied is passed by reference to all three checks, and its value is never
                // asserted.
                bool denied = false;
                Assert.True(new ShellAccess(DeviceFixture.Sftp48, newPassword, null).CheckConnection(ref denied));
                // Ftp45 must still refuse the new password and take its own. This shows the failed
                // update left that device untouched.
                Assert.False(new ShellAccess(DeviceFixture.Ftp45, newPassword, null).CheckConnection(ref denied));
                Assert.True(new ShellAccess(DeviceFixture.Ftp45, DeviceFixture.Ftp45Password, null).CheckConnection(ref denied));
            }
            finally
            {
                // The login uses the new password to set the fixture's password back. Without
                // this, every later test that logs in with Sftp48Password would fail.
                new ShellAccess(DeviceFixture.Sftp48, newPassword, null).UpdateProperty("rootloginpw", DeviceFixture.Sftp48Password);
            }
        }

        [Fact]
        public void LogDialogRefreshAndClearReachTheDevice()
        {
            // The view model is given this container, so the status bar, logging and password
            // services are registered first.
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<IStatusBarService>(new StatusBarService.StatusBarService(new ProgressBarViewModel()));
            container.RegisterInstance<ILoggingService>(new LoggingService());
            container.RegisterInstance<IDevicePassWordService>(new DevicePassWordService(container));
            ShellAccess device = new ShellAccess(DeviceFixture.Ftp45, DeviceFixture.Ftp45Password, null);
            // A known line is appended to the device's concurrent log, so the text that Refresh
            // brings back can be checked for it.
            device.ExecuteSimple("echo 'unit answered the concurrency check' >> /home/root/log/concurrent.log");

            // The shell and IP are set directly, in place of what the tree's selection would
            // supply, and LogName picks the concurrent log.
            DeviceLogsViewModel dialog = new DeviceLogsViewModel(container, null)
            {
                _ShellAccess = device,
                _DeviceIP = DeviceFixture.Ftp45,
                LogName = MenuItemSelection.View_Concurrent_Log
            };
            dialog.IRefresh.Execute();
            Assert.Contains("unit answered the concurrency check", dialog.DeviceLog);

            // Clearing is checked in two places: in the dialog's text, trimmed, and in the
            // device's copy of the file, which must be exactly empty.
            dialog.IClearLog.Execute();
            Assert.Equal(string.Empty, dialog.DeviceLog.Trim());
            Assert.Equal(string.Empty, DeviceFixture.ReadDeviceFile(DeviceFixture.Ftp45, "home/root/log/concurrent.log"));
        }

        [Fact]
        public void MeetingLogOfTheUnitFillsTheDaysTheChartCounts()
        {
            ShellAccess device = new ShellAccess(DeviceFixture.Sftp48, DeviceFixture.Sftp48Password, null);
            // The unit's meeting log is split into lines, and one more meeting on 5 November 2026
            // is added after them. The parser must return 5 records and a result of 1 for this
            // input.
            List<string> lines = device.ExecuteSimple("cat /home/root/log/meetings.log").Result.Split('\n').ToList();
            lines.Add("MEETING|2026-11-05|9am|10am|Reserve||2");

            int retVal;
            List<analyticsParseRecord> records = new AnalyticsLogParser().ParseLogFile(lines, out retVal);
            Assert.Equal(1, retVal);
            Assert.Equal(5, records.Count);

            // November and December 2026, as the chart dialog's RWMeetings holds them.
            RWGroupMeetings meetings = new RWGroupMeetings(11, 2026, 2, new List<RWUnit> { new RWUnit { IP = DeviceFixture.Sftp48, Name = "Board Room" } });
            foreach (analyticsParseRecord r in records)
            {
                // Every parsed record is filed under Sftp48's IP, the same key that the
                // GetDayOfMeetings lookups below use.
                meetings.AddMeeting(DeviceFixture.Sftp48, r.Day, r.Month, r.Year, r.StartTime, r.EndTime, r.Operation, r.FPOperation, r.Attendees);
            }

            List<RWMeeting> day = meetings.GetDayOfMeetings(DeviceFixture.Sftp48, 2, 11, 2026);
            // 2 November holds two meetings, and they come back in start order at 09:00:00 and
            // 13:00:00.
            Assert.Equal(new[] { "09:00:00", "13:00:00" }, day.Select(m => m.Start_Time));
            Assert.Equal("C", day[1].FP_Operation);
            Assert.Equal(6, day[0].Attendees);
            Assert.Equal("N", meetings.GetDayOfMeetings(DeviceFixture.Sftp48, 3, 11, 2026).Single().FP_Operation);
            // The single meeting on 30 November is held with an end time of 01:00:00.
            Assert.Equal("01:00:00", meetings.GetDayOfMeetings(DeviceFixture.Sftp48, 30, 11, 2026).Single().End_Time);
            Assert.Single(meetings.GetDayOfMeetings(DeviceFixture.Sftp48, 1, 12, 2026));
        }

        [Fact]
        public void FirmwareFetchedFromTheFirstDeviceIsInstalledAndItsExitCodeGivesTheStatus()
        {
            // The image of the stand-in's wsupgrade.sh: a tar.gz holding firmware.version.
            string folder = Path.Combine(Path.GetTempPath(), "rwadmin-firmware-image");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "firmware.version"), "4.9.0.1\n");
            string image = Path.Combine(folder, "upgrade.cpio.gz");
            // tar runs as a child process and is waited on, so the archive exists before the
            // upload reads it. The file name must match the one in the URL below.
            Process.Start(new ProcessStartInfo("tar", "czf " + image + " -C " + folder + " firmware.version") { UseShellExecute = false }).WaitForExit();

            // As upgradeFile_DoWork uploads to the first device and the others fetch it from there.
            string url = string.Format("ftp://{0}/backup/upgrade/{1}", DeviceFixture.Ftp45, "upgrade.cpio.gz");
            // The image is put on Ftp45's FTP server, at the path that the upgrade command on
            // Sftp48 fetches from.
            Assert.True(Helper.UploadFileToServer(url, "root", DeviceFixture.Ftp45Password, image, true));
            string format;
            // If this key were missing, format would stay null and the string.Format calls below
            // would throw.
            DevicePropertyCommands.GetInstance().UpdateRW20PropertyCommands.TryGetValue("FTPRW20FirmwareUpgrade", out format);

            ShellAccess device = new ShellAccess(DeviceFixture.Sftp48, DeviceFixture.Sftp48Password, null);
            try
            {
                // The format's placeholders take, in this order: the URL, the user, the password,
                // "-d" and "-n".
                Response upgrade = device.ExecuteSimple(string.Format(format, url, "root", DeviceFixture.Ftp45Password, "-d", "-n"), true);
                // Exit code 0 must give Success, and Sftp48's version file must now hold the
                // version that was packed into the image.
                Assert.Equal(0, upgrade.ExitStatus);
                Assert.Equal(Status.Success, upgrade.OperationStatus);
                Assert.Equal("4.9.0.1", DeviceFixture.ReadDeviceFile(DeviceFixture.Sftp48, "etc/firmware.version").Trim());

                // No image at the URL: exit 7, a failed command.
                Response missing = device.ExecuteSimple(string.Format(format, url + ".none", "root", DeviceFixture.Ftp45Password, "-d", "-n"), true);
                Assert.Equal(7, missing.ExitStatus);
                Assert.Equal(Status.Failure, missing.OperationStatus);
            }
            finally
            {
                device.ExecuteSimple("echo 4.8.1.0 > /etc/firmware.version");
                Directory.Delete(folder, true);
            }
        }
    }
}
