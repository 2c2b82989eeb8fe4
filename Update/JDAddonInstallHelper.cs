/*
 * Registers and removes a "jct" URL scheme under HKEY_LOCAL_MACHINE\SOFTWARE\Classes. The scheme's
 * open command starts the native application's executable with the clicked URI. The install folder
 * is read from a shared config file under the common application data folder: the first line that
 * starts with the native-app key gives the path after its '='. Both public methods look up that
 * folder first. If it can't be found, they only print a console message, so the registry is
 * changed only while the config still lists the application. Writing under HKEY_LOCAL_MACHINE
 * needs administrative rights.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Update
{
    public class JDAddonInstallHelper
    {
        #region Constants
        public const string AppName = "Fennotra Construction Tools";
        /// <summary>
        /// Key searched for at the start of lines in Applications.cfg; its value is the native
        /// application's install folder.
        /// </summary>
        public const string FennotraNativeAppDirectory = "JDNativeApplication";
        /// <summary>
        /// Joined to the install folder to form the executable path that the URL scheme launches.
        /// </summary>
        public const string JDNativeAppName = "Fennotra Construction Tools.exe";//relative
        /// <summary>
        /// Relative to the common application data folder, which the config reader combines it
        /// with.
        /// </summary>
        public const string ApplicationConfigFile = @"Fennotra Software\Applications.cfg";
        public const string RepositoryFile = "_repository.list";
        public const string UpdateExe = "Update.exe";
        public const string UninstallerExe = "Uninstall.exe";
        public const string JNATemp = "~JNA~Tmp";
        public const string LogsFolder = "Logs";
        public const string RepoFileList = "_repofiles.list";


        /// <summary>
        /// Name of the URL scheme and of its registry key under SOFTWARE\Classes; links written as
        /// jct:... are routed to the registered command.
        /// </summary>
        private const string FennotraNativeAppLinking = "jct";
        #endregion

        #region Internal Methods

        public void AddRegistryEntries()
        {
            string jdNativeAppInstallPath = GetJDNativeAppInstalledPath();
            if (string.IsNullOrEmpty(jdNativeAppInstallPath))
            {
                Console.WriteLine("Fennotra Construction Tools is not installed");
                return;
            }

            RegisterJDAUriScheme(jdNativeAppInstallPath);
        }

        /// <summary>
        /// Builds the standard URL-protocol layout: the scheme key's default value is a
        /// description, an empty "URL Protocol" value marks it as a protocol, and
        /// shell\open\command holds the command line. The executable path is quoted so that spaces
        /// in the folder survive, and the shell replaces "%1" with the whole URI. CreateSubKey
        /// opens keys that already exist, so running this again overwrites the values in place.
        /// </summary>
        protected static void RegisterJDAUriScheme(string jdNativeAppInstallPath)
        {
            string urlDesc = "jct protocol";
            string appPath = Path.Combine(jdNativeAppInstallPath,
                                          JDNativeAppName);

            if (string.IsNullOrEmpty(appPath))
            {
                return;
            }

            using (RegistryKey key
                    = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Classes\\" + FennotraNativeAppLinking))
            {
                key.SetValue("", "URL:" + urlDesc);
                key.SetValue("URL Protocol", "");
                using (RegistryKey iKey = key.CreateSubKey(@"shell\open\command"))
                {
                    iKey.SetValue("", "\"" + appPath + "\" \"%1\"");
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the scheme key together with all its subkeys, including the open command.
        /// </summary>
        private void UnRegisterJDAUriScheme()
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes", true);
            try
            {
                rk.DeleteSubKeyTree(JDAddonInstallHelper.FennotraNativeAppLinking);
            }
            finally
            {
                rk.Close();
            }
        }

        public void RemoveRegistryEntries()
        {
            if (string.IsNullOrEmpty(GetJDNativeAppInstalledPath()))
            {
                Console.WriteLine("Fennotra Construction Tools installed");
                return;
            }

            UnRegisterJDAUriScheme();
        }
        #endregion

        #region Internal Static Methods

        /// <summary>
        /// Returns every line of the config file, or null when the file or its folder is missing;
        /// any other read error propagates to the caller.
        /// </summary>
        private static IList<string> GetFennotraApplicationsPathInfo()
        {
            string appCfgFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ApplicationConfigFile);

            List<string> pathLines = null;
            try
            {
                pathLines = File.ReadAllLines(appCfgFilePath).ToList();
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }

            return pathLines;
        }

        /// <summary>
        /// Example: for the line "JDNativeApplication = C:\Tools\App", the text after '=' is
        /// trimmed to "C:\Tools\App" and returned. A missing file, no matching line, no '=' or an
        /// empty value all yield null. The match is a prefix test, so the first line that merely
        /// begins with the key wins.
        /// </summary>
        private static  string GetInstalledDirectory(string appName)
        {
            IList<string> fennotraAppPathLines = GetFennotraApplicationsPathInfo();

            if ((fennotraAppPathLines != null) && (fennotraAppPathLines.Count > 0))
            {
                string appPath = fennotraAppPathLines.FirstOrDefault(x => x.StartsWith(appName));
                if (!string.IsNullOrEmpty(appPath))
                {
                    int pos = appPath.IndexOf('=');
                    if (pos > 0)
                    {
                        string path = appPath.Substring(pos + 1).Trim();
                        if (!string.IsNullOrEmpty(path))
                        {
                            return path;
                        }
                    }
                }
            }

            return null;
        }

        protected static string GetJDNativeAppInstalledPath()
        {
            return GetInstalledDirectory(JDAddonInstallHelper.FennotraNativeAppDirectory);
        }

        #endregion
    }
}
