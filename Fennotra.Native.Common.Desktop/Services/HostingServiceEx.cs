/*
 * Implements the desktop hosting service with Process.Start, the HKLM registry, Environment and
 * WinForms: it opens folders in Explorer, launches files, reads machine registry values, exits the
 * app and builds folder paths. The three folder getters share one root, the parent of the Personal
 * folder followed by Downloads and Fennotra Document, passed to PathCombine.
 */
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Services;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;

namespace Fennotra.Native.Common.Desktop.Services
{
    public class HostingServiceEx : HostingService, IHostingServiceEx
    {
        public void OpenDirectory(string dirPath)
        {
            // Null or empty passes through unchanged; otherwise inner quotes are stripped and the
            // path wrapped in quotes, so C:\My "A" Dir becomes "C:\My A Dir" as one argument.
            var arguments = string.IsNullOrEmpty(dirPath) ? dirPath : "\"" + dirPath.Replace("\"", string.Empty) + "\"";
            Process.Start("explorer.exe", arguments);
        }

        public object GetLocalMachineRegistryValue(string subKey, string valueName)
        {
            // OpenSubKey gives null for a missing subkey; the using block disposes the key after
            // the read.
            using (RegistryKey localReg = Registry.LocalMachine.OpenSubKey(subKey))
            {
                // GetValue returns null when the value name is absent.
                if (localReg != null) return localReg.GetValue(valueName);
            }

            return null;
        }

        public override void StartProcess(string filePathWithExt)
        {
            Process.Start(filePathWithExt);
        }

        public void StartProcessForEdit(string filePathWithExt)
        {
            // The shell's edit verb opens the file in its registered editor and throws if the file
            // type has none.
            var procInfo = new ProcessStartInfo(filePathWithExt)
            {
                Verb = "edit"
            };
            Process.Start(procInfo);
        }

        public override void CloseApplication()
        {
            // Ends the process at once with exit code 0.
            Environment.Exit(0);
        }

        public override string GetInstallationFolder()
        {
            return System.Windows.Forms.Application.StartupPath;
        }

        public override string GetJDDownloadsFolder()
        {
            return
                PathCombine(new[]
                {
                    Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal)), "Downloads",
                    "Fennotra Document"
                });
        }

        public override string GetJDCheckoutFolder()
        {
            return
                PathCombine(new[]
                {
                    Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal)), "Downloads",
                    "Fennotra Document", "CheckedOut"
                });
        }

        public override string GetJDPrintFolder()
        {
            return
                PathCombine(new[]
                {
                    Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal)), "Downloads",
                    "Fennotra Document", "Print"
                });
        }
        
        public override string GetAppName()
        {
            return "JD.Native.DesktopApp";
        }
    }
}
