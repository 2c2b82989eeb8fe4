/*
 * Maintains the application's entry in the Windows uninstall list under
 * Software\Microsoft\Windows\CurrentVersion\Uninstall. UpdateVersion writes or refreshes the
 * machine-wide entry, which is keyed by the display name. It stores the current version and the
 * install folder's size, then removes any per-user entries with the same display name.
 * DeleteAllUninstalls removes matching entries from both the current-user and local-machine hives.
 * Deletion matches on the exact DisplayName value, not on the subkey name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows;

namespace Update
{
  public class UpdateUninstall
  {
    const String DISPLAY_NAME = "Fennotra Construction Tools";
    const String UNINSTALL_KEY = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

    String _displayName;
    String _appDir;

    public UpdateUninstall(String displayName, String appDir)
    {
      this._displayName = displayName;
      this._appDir = appDir;
    }

        public void DeleteAllUninstalls()
        {
            DeleteUninstall(Registry.CurrentUser);
            DeleteUninstall(Registry.LocalMachine);
        }

        /// <summary>
        /// Collects the matching subkey paths first and deletes them afterwards, so the uninstall
        /// key isn't changed while its subkey names are being enumerated.
        /// </summary>
        private void DeleteUninstall(RegistryKey hRootKey)
        {
            List<String> keysToDelete = GetKeysToDelete(hRootKey);

            foreach (String subkeyName in keysToDelete)
            {
                hRootKey.DeleteSubKeyTree(subkeyName);
            }
        }

        /// <summary>
        /// Returns paths relative to hKey, such as the uninstall key followed by \&lt;id&gt;, for
        /// every subkey whose DisplayName equals the configured name exactly. An absent hive or
        /// uninstall key yields an empty list.
        /// </summary>
        private List<String> GetKeysToDelete(RegistryKey hKey)
        {
            List<String> keysToDelete = new List<String>();
            if (hKey != null)
            {
                RegistryKey hSubKey = hKey.OpenSubKey(UNINSTALL_KEY);
                if (hSubKey != null)
                {
                    foreach (String subkeyName in hSubKey.GetSubKeyNames())
                    {
                        RegistryKey hSubSubKey = hKey.OpenSubKey(UNINSTALL_KEY + @"\" + subkeyName);
                        if (hSubSubKey != null && hSubSubKey.GetValue("DisplayName", "").ToString() == this._displayName)
                        {
                            keysToDelete.Add(UNINSTALL_KEY + @"\" + subkeyName);
                        }
                        hSubSubKey?.Close();
                    }
                    hSubKey.Close();
                }
            }
            return keysToDelete;
        }

        public void UpdateVersion(String version)
        {
            // EstimatedSize is stored in kilobytes: a 5,242,880-byte folder gives 5120. Integer
            // division truncates, so a folder under 1 KB reports 0.
            long size = DirSize(new DirectoryInfo(this._appDir)) / 1024;

            // The machine entry's subkey is named after the display name itself, so this method
            // always targets that one key, while deletion searches every subkey by its DisplayName
            // value.
            String subkeyName = UNINSTALL_KEY + @"\" + this._displayName;
            RegistryKey hLocalKey = Registry.LocalMachine.OpenSubKey(subkeyName, true);

            if (hLocalKey == null)
            {
                // Registry key didn't exist - must be new installation
                hLocalKey = Registry.LocalMachine.CreateSubKey(subkeyName);

                hLocalKey.SetValue("DisplayVersion", version, RegistryValueKind.String);
                hLocalKey.SetValue("DisplayName", this._displayName, RegistryValueKind.String);
                hLocalKey.SetValue("InstallDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm"), RegistryValueKind.String);
                hLocalKey.SetValue("InstallLocation", this._appDir, RegistryValueKind.String);
                hLocalKey.SetValue("ModifyPath", Path.Combine(this._appDir, "Update.exe"), RegistryValueKind.String);
                hLocalKey.SetValue("Publisher", "Fennotra Construction Software Inc.", RegistryValueKind.String);
                hLocalKey.SetValue("UninstallString", Path.Combine(this._appDir, "Uninstall.exe"), RegistryValueKind.String);
                hLocalKey.SetValue("EstimatedSize", size, RegistryValueKind.DWord);
            }
            else
            {
                // Update version and size
                hLocalKey.SetValue("DisplayVersion", version, RegistryValueKind.String);
                hLocalKey.SetValue("EstimatedSize", size, RegistryValueKind.DWord);
            }

            hLocalKey.Close();

            // Delete any per-user registration
            DeleteUninstall(Registry.CurrentUser);
        }

        /// <summary>
        /// Sums file lengths in bytes recursively through all subfolders; a folder that can't be
        /// read throws and aborts UpdateVersion.
        /// </summary>
        private long DirSize(DirectoryInfo df)
        {
            return df.GetFiles().Sum(fi => fi.Length) + df.GetDirectories().Sum(di => DirSize(di));
        }
  }
}
