/*
 * Runs an update wizard window. The constructor reads the command-line switches, finds the install
 * folder in a shared config file and loads the local repository list. It then asks the first panel
 * for the server list and version. NextStep hands only the server entries missing locally to the
 * second panel's PerformUpdate. After a successful run it passes the new version to
 * UpdateUninstall, then shows the outcome. With "/auto" or "/restart", both steps run and the
 * window closes without clicks. On closing, the install folder's Uninstall.exe is started to clear
 * the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Update
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stays null when the config file or its key is missing. In that case logging, the local
        /// list and the cleanup on close are all skipped.
        /// </summary>
        public string AppDir { get; set; }
        public bool AutoUpdate { get; set; }
        /// <summary>
        /// Set by "/restart". It implies AutoUpdate and is passed on to the uninstaller on close.
        /// </summary>
        public bool IsRestarted { get; set; }
        /// <summary>
        /// NextStep skips the update call while this is null or empty.
        /// </summary>
        public string RepoUrl { get; set; }
        public string TmpDir { get; set; }
        /// <summary>
        /// Entries starting with "Version:" are version markers, not repositories.
        /// </summary>
        public string[] ServerRepoList { get; set; }
        /// <summary>
        /// One trimmed entry per line of _repository.list in the install folder.
        /// </summary>
        public List<string> LocalRepoList { get; set; }

        private const string DISPLAY_NAME = "Fennotra Construction Tools";
    
        private LoggerUtility _loggerUtility { get; set; }

        public MainWindow()
        {
            // For hosted API
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            InitializeComponent();
            // Lets the window render before the blocking work that follows.
            DoEvents();
            string[] args = Environment.GetCommandLineArgs();
            // Only args[1] is checked, because args[0] is the executable path. So only one of
            // "/auto" and "/restart" can take effect.
            AutoUpdate = args != null && args.Length > 1 && args[1] == "/auto";
            IsRestarted = args != null && args.Length > 1 && args[1] == "/restart";
            if (IsRestarted)
            {
                AutoUpdate = true;
            }

            TmpDir = Path.Combine(Path.GetTempPath(), "~JNA~Tmp");

            var appCfgFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Fennotra Software\Applications.cfg");
            if (File.Exists(appCfgFilePath))
            {
                foreach (var line in File.ReadAllLines(appCfgFilePath))
                {
                    // Splitting into at most two parts keeps any further '=' in the value:
                    // "JDNativeApplication = C:\A=B" gives "C:\A=B". The first matching line wins.
                    var parts = line.Split(new [] { '=' }, 2);
                    if (parts.Length > 1 && parts[0].Trim()  == "JDNativeApplication")
                    {
                        AppDir = parts[1].Trim();
                        break;
                    }
                }
            }

            LocalRepoList = new List<string>();
            if (!string.IsNullOrEmpty(AppDir))
            {

                _loggerUtility = new LoggerUtility(AppDir, "update");
                foreach (var arg in args)
                {
                    _loggerUtility.Log($"Args -> {arg}");
                }

                {
                    var repoListPath = Path.Combine(AppDir, "_repository.list");
                    if (File.Exists(repoListPath))
                    {
                        foreach (var file in File.ReadAllLines(repoListPath))
                        {
                            LocalRepoList.Add(file.Trim());
                        }
                    }
                }
            }

            updtControl1.Init(this);
            
            DoEvents();
            ServerRepoList = updtControl1.GetServerRepoList();
            // The Next button is enabled only when the server version could be set.
            bool setServerVersion = updtControl1.SetServerVersion();
            btnNext.IsEnabled = setServerVersion;
            DoEvents();
            if (AutoUpdate)
            {
                // Queued at background priority, so the step runs after the constructor returns
                // and the window is shown. An automatic run that cannot get the server version
                // simply closes.
                if (setServerVersion)
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        NextStep();
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        Close();
                    }));
                }
            }

            var jdAddonInstallHelper = new JDAddonInstallHelper();
            jdAddonInstallHelper.AddRegistryEntries();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void DoEvents()
        {
            // Invoking an empty action at Background priority blocks until queued work of higher
            // priority, such as layout and rendering, has been processed.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            NextStep();
        }

        private void NextStep()
        {
            updtControl1.Visibility = Visibility.Collapsed;
            updtControl2.Visibility = Visibility.Visible;
            lblHeader.Content = "Updating Fennotra Construction Tools";
            btnNext.IsEnabled = false;
            List<string> repoTasks = new List<string>();
            foreach (string repoName in ServerRepoList)
            {

                // Entries already installed and version markers are skipped. With server list
                // {"Version: 3", "A", "B"} and local list {"A"}, only "B" is updated.
                if (LocalRepoList.Contains(repoName) || repoName.StartsWith("Version:")) continue;
                repoTasks.Add(repoName);
            }
            bool bSuccess = true;
            // With nothing to update, bSuccess stays true, so the finish text and version refresh
            // still run.
            if (!string.IsNullOrEmpty(RepoUrl) && repoTasks.Any())
            {
                bSuccess = updtControl2.PerformUpdate(this, AppDir, repoTasks);
            }

            updtControl2.Visibility = Visibility.Collapsed;
            updtControl1.Visibility = Visibility.Visible;
            lblHeader.Content = "Completing Updates";
            if (bSuccess)
            {
                updtControl1.lblText1.Content = "Click Finish to exit Fennotra Construction Tools Wizard.";
                updtControl1.lblText2.Content = "";
                updtControl1.lblText3.Content = "";

                var verKey = "Version:";
                // The version comes from the "Version:" line of the local list after the update;
                // "Version: 2.1" gives "2.1".
                var version = File.ReadAllLines(Path.Combine(AppDir, "_repository.list")).FirstOrDefault(line => line.StartsWith(verKey)).Substring(verKey.Length).Trim();
                var jdInstaller = new UpdateUninstall(DISPLAY_NAME, AppDir);
                // Existing uninstall entries are deleted before the version is written.
                jdInstaller.DeleteAllUninstalls();
                jdInstaller.UpdateVersion(version);
            }
            else
            {
                updtControl1.lblText1.Content = "Click Finish to exit Fennotra Construction Tools Wizard.";
                updtControl1.lblText2.Content = "Update was not successful.";
                updtControl1.lblText3.Content = " Please see log in installation folder and/or try update again.";
            }

            btnClose.Content = "Finish";

            btnNext.Visibility = Visibility.Collapsed;
            // In automatic mode the window closes by itself, which also runs Window_Closing.
            if (AutoUpdate)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    Close();
                }));

            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without an install folder there is no uninstaller to start.
            if (string.IsNullOrEmpty(AppDir))
            {
                return;
            }

            var uninstallPath = Path.Combine(AppDir, "Uninstall.exe");
            if (File.Exists(uninstallPath))
            {
                var restartArg = IsRestarted ? "/restart" : "";
                // A restarted run gives /clear_tmp "<temp path>\~JNA~Tmp" /restart. The quotes
                // keep a temp path with spaces as one argument.
                var clearTmpArgs = string.Format("/clear_tmp \"{0}\" {1}", TmpDir, restartArg);
                StartProcess(uninstallPath, clearTmpArgs, AppDir);
            }
        }

        private void StartProcess(string cmd, string args, string workingDir)
        {
            // The process is not waited on, so the uninstaller keeps running while this window
            // finishes closing.
            Process _process = new Process();
            _process.StartInfo.CreateNoWindow = true;
            // UseShellExecute must be false for CreateNoWindow to take effect.
            _process.StartInfo.UseShellExecute = false;
            _process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            _process.StartInfo.FileName = cmd;
            _process.StartInfo.WorkingDirectory = workingDir;
            _process.StartInfo.Arguments = args;
            _process.Start();
        }
    }
}
