/*
 * Runs the updater's pieces directly against the machine registry and temp folders: uninstall
 * entries under HKLM, link registration, and the daily update log. Tests that create keys or
 * folders remove them in finally, so a failed assertion leaves nothing behind.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Update;
using Xunit;

namespace Fennotra.Tests
{
    public class UpdaterTests
    {
        private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";

        [Fact]
        public void UninstallEntryIsWrittenUpdatedAndDeletedByItsDisplayNameOnly()
        {
            // A fresh GUID keeps the entry apart from real installs and from earlier runs.
            // otherName shares the same prefix, to show that deletion matches the exact display
            // name only.
            string name = "Fennotra Test " + Guid.NewGuid().ToString("N");
            string otherName = name + " Other";
            string appDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), name)).FullName;
            try
            {
                // 4096 bytes is expected to appear as an EstimatedSize of 4, a size counted in
                // kilobytes.
                File.WriteAllBytes(Path.Combine(appDir, "a.bin"), new byte[4096]);
                new UpdateUninstall(name, appDir).UpdateVersion("2.1");
                new UpdateUninstall(otherName, appDir).UpdateVersion("9.9");

                using (var entry = Registry.LocalMachine.OpenSubKey(UninstallKey + name))
                {
                    Assert.Equal("2.1", entry.GetValue("DisplayVersion"));
                    Assert.Equal(name, entry.GetValue("DisplayName"));
                    Assert.Equal(appDir, entry.GetValue("InstallLocation"));
                    Assert.Equal(Path.Combine(appDir, "Uninstall.exe"), entry.GetValue("UninstallString"));
                    Assert.Equal(4, Convert.ToInt32(entry.GetValue("EstimatedSize")));
                }

                Directory.CreateDirectory(Path.Combine(appDir, "sub"));
                // 4096 + 8192 = 12288 bytes, expected as 12. This shows that subfolders are
                // counted and that the size is recomputed on each update.
                File.WriteAllBytes(Path.Combine(appDir, "sub", "b.bin"), new byte[8192]);
                new UpdateUninstall(name, appDir).UpdateVersion("2.2");

                using (var entry = Registry.LocalMachine.OpenSubKey(UninstallKey + name))
                {
                    Assert.Equal("2.2", entry.GetValue("DisplayVersion"));
                    Assert.Equal(12, Convert.ToInt32(entry.GetValue("EstimatedSize")));
                }

                new UpdateUninstall(name, appDir).DeleteAllUninstalls();

                // Only the key with the exact name is gone; the entry whose name merely starts
                // with it remains.
                Assert.Null(Registry.LocalMachine.OpenSubKey(UninstallKey + name));
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(UninstallKey + otherName));
            }
            finally
            {
                // Passing false makes the cleanup skip keys that are already deleted instead of
                // throwing.
                Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + otherName, false);
                Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + name, false);
                Directory.Delete(appDir, true);
            }
        }

        [Fact]
        public void LinkRegistrationWithoutTheSettingsFileIsSkipped()
        {
            // Precondition: the settings file must be absent, or the test would not be exercising
            // the skip path.
            Assert.False(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                JDAddonInstallHelper.ApplicationConfigFile)));

            new JDAddonInstallHelper().AddRegistryEntries();

            // Without the settings file, no class key for the link scheme is expected.
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\jct"));
        }

        [Fact]
        public void LoggerWritesTheDaysUpdateLogInTheLogsFolder()
        {
            string appDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                new LoggerUtility(appDir, "update").Log("Args -> /auto");

                // The log sits in appDir/Logs and is named by the local date in yyyyMMdd form,
                // followed by ".update.log".
                string log = File.ReadAllText(Path.Combine(appDir, "Logs", DateTime.Now.ToString("yyyyMMdd") + ".update.log"));
                // The whole file must be one line: a timestamp, a space and the message, ending in
                // either \n or \r\n.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d Args -> /auto\r?\n$", log);
            }
            finally
            {
                Directory.Delete(appDir, true);
            }
        }
    }
}
