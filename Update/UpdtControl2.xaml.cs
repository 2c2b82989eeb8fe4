/*
 * Installs updates in stages on the UI thread. Each listed encrypted package is downloaded into
 * the main window's temp folder and decrypted to a .7z archive. The repository's file list is then
 * fetched and unpacked into the installation folder, every archive is extracted, and the contents
 * of each Packages subfolder are moved over the installation folder. Next, the main window's
 * ServerRepoList is written as the new local _repository.list, with every failed package's line
 * blanked and the version line replaced so the next version check sees a difference. Finally,
 * everyone is granted read and execute on the installation tree and full control on the log
 * folder, while a progress bar is stepped and the dispatcher pumped so it repaints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Net;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Runtime.InteropServices;

namespace Update
{
    /// <summary>
    /// Interaction logic for UpdtControl2.xaml
    /// </summary>
    public partial class UpdtControl2 : UserControl
    {
        /// <summary>
        /// Set once PerformUpdate starts logging; until then log writes nothing.
        /// </summary>
        private string _logFile;
        /// <summary>
        /// Files whose replacement may fail without counting as an error or removing their package
        /// from the new list.
        /// </summary>
        private List<string> _postUpdateFiles;

        /// <summary>
        /// Decrypts in_file into out_file; the return value is not read, and success is judged by
        /// whether out_file exists. The DLL is found through the folder set by SetDllDirectory in
        /// PerformUpdate, which runs before the first call loads it.
        /// </summary>
        [DllImport("FileCoder.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern int FileCoder_DecryptNoPwd(String in_file, String out_file);

        /// <summary>
        /// Adds a folder to this process's DLL search path.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);



        public UpdtControl2()
        {
            InitializeComponent();
            this._postUpdateFiles = new List<string>() { "Update.exe", "FileCoder.dll", "autoupdate.bat"};
        }

        /// <summary>
        /// Returns true only when nothing failed. Most failures are logged, and the run continues
        /// with the next package, folder or file. An exception outside those inner handlers ends
        /// the run early, logs the outcome and returns false. Entries in updateList are repository
        /// lines of the form name|..., whose first field is a file name relative to mw.RepoUrl.
        /// </summary>
        public Boolean PerformUpdate(MainWindow mw, string installationFolder, List<string> updateList)
        {
            Boolean res = true;
            DoEvents();
            SetDllDirectory(installationFolder);
            this.uc2PrBar.Value = 0;
            // Maximum step count for the bar. WPF coerces Value to Maximum, so after 15 steps the
            // bar stays full and the logged step count stops at 15.
            const double bound = 15;
            this.uc2PrBar.Maximum = bound;
            string pack7zExePath = System.IO.Path.Combine(installationFolder, "7zDec.exe");
            string tmpDir = mw.TmpDir;
            try
            {
                // Archives left from an earlier run must not be installed with the new ones.
                if (Directory.Exists(tmpDir)) DeleteDirectory(tmpDir);
                MovePrBar();
                Directory.CreateDirectory(System.IO.Path.Combine(installationFolder, "Logs"));
                // Same daily name that LoggerUtility builds for the name "update", so both write
                // to Logs\yyyyMMdd.update.log.
                this._logFile = string.Format("{0}\\Logs\\{1}.update.log", installationFolder, DateTime.Now.Date.ToString("yyyyMMdd"));

                log("***************************************\n\n\n");
                log("Update started.");

                Directory.CreateDirectory(tmpDir);
                using (WebClient client = new WebClient())
                {
                    // Download and extracts zip files to tmp dir  
                    foreach (string updateLine in updateList)
                    {
                        var updateZipAttr = updateLine.Split('|');
                        // Lines without a '|' separator, such as the version line, are not
                        // packages and are skipped.
                        if (updateZipAttr.Length > 1)
                        {
                            var fname = updateZipAttr[0];
                            var encFilePath = System.IO.Path.Combine(tmpDir, fname);
                            // Example: "Core.jz" is saved as tmp\Core.jz and decrypted to
                            // tmp\Core.7z, which the extraction step later finds by its .7z
                            // extension.
                            var zipFilePath = encFilePath.Replace(".jz", ".7z");

                            // Rejects names that resolve outside the temp folder, such as
                            // "..\x.jz" or a rooted path, which Path.Combine would otherwise use
                            // as it is.
                            if (!IsInsideFolder(tmpDir, encFilePath) || !IsInsideFolder(tmpDir, zipFilePath))
                            {
                                log(string.Format("*** Skipping '{0}': invalid package file name", fname));
                                res = false;
                                continue;
                            }

                            log(string.Format("Downloading '{0}'", fname));
                            client.DownloadFile(mw.RepoUrl + "/" + fname, encFilePath);
                            log(string.Format("Downloading '{0}' - done", fname));
                            MovePrBar();

                            log(string.Format("Decoding '{0}'", fname));
                            FileCoder_DecryptNoPwd(encFilePath, zipFilePath);
                            if (!File.Exists(zipFilePath))
                            {
                                // The package stays out of the new list, so the next update installs it.
                                log(string.Format("*** Error decoding '{0}'", fname));
                                res = false;
                                // Replacing the version line as well makes the written list's
                                // version differ from the server's, so SetServerVersion reports an
                                // update on the next check.
                                for (int h = 0; h < mw.ServerRepoList.Length; h++)
                                {
                                    if (mw.ServerRepoList[h] == updateLine)
                                        mw.ServerRepoList[h] = "";
                                    else if (mw.ServerRepoList[h].StartsWith("Version:"))
                                        mw.ServerRepoList[h] = "Version: corrupted.";
                                }
                                continue;
                            }
                            log(string.Format("Decoding '{0}' - done", fname));
                            MovePrBar();
                        }

                    }

                    //control logic
                    try
                    {
                        // The file list travels encrypted like the packages. It is downloaded to
                        // the temp folder, decrypted into the installation folder as
                        // _repofiles.zlist, and extracted there with "e", which drops any folder
                        // paths stored in the archive.
                        string remoteRepoListFileName = "_repofiles.jzlist";
                        string remoteTmpFilePath = System.IO.Path.Combine(tmpDir, remoteRepoListFileName);
                        string tmpFilesFilePath = System.IO.Path.Combine(installationFolder, "_repofiles.zlist");
                        string filesFilePath = System.IO.Path.Combine(installationFolder, "_repofiles.list");
                        // Deleting the old _repofiles.list first means a failure in this block
                        // leaves no stale list behind; the empty catch lets package installation
                        // go on regardless.
                        if (File.Exists(filesFilePath)) File.Delete(filesFilePath);
                        client.DownloadFile(mw.RepoUrl + "/" + remoteRepoListFileName, remoteTmpFilePath);
                        if (File.Exists(remoteTmpFilePath))
                        {
                            FileCoder_DecryptNoPwd(remoteTmpFilePath, tmpFilesFilePath);
                            if (File.Exists(tmpFilesFilePath)) RunCmd(pack7zExePath, string.Format("e \"{0}\"", tmpFilesFilePath), installationFolder);
                        }
                        MovePrBar();
                    }
                    catch (Exception)
                    {

                    }
                }

                // Expand zip files
                foreach (var filePath in Directory.GetFiles(tmpDir, "*.7z"))
                {
                    log(string.Format("Extracting files from '{0}'", filePath));
                    // "x" keeps the archive's folder paths and runs in the temp folder, so
                    // contents land under tmp in the Packages\<package> layout that the move step
                    // reads.
                    RunCmd(pack7zExePath, string.Format("x \"{0}\"", filePath), tmpDir);
                    Thread.Sleep(1024);
                    MovePrBar();
                    log(string.Format("Extracting files from '{0}' - done.", filePath));
                    MovePrBar();
                }

                // Move files
                foreach (var packDir in Directory.GetDirectories(System.IO.Path.Combine(tmpDir, "Packages")))
                {
                    // The Packages folder must exist. If no archive produced it, GetDirectories
                    // throws, and the outer catch ends the run before the repository list is
                    // rewritten or access is granted.
                    log(string.Format("Moving files of '{0}' to Installation folder", packDir));
                    // Move dirs
                    foreach (var dir in Directory.GetDirectories(packDir))
                    {
                        try
                        {
                            // Each top-level folder of a package replaces the installation's
                            // folder of the same name as a whole, so files the new package lacks
                            // are removed as well.
                            var targDirPath = System.IO.Path.Combine(installationFolder, System.IO.Path.GetFileName(dir));
                            if (Directory.Exists(targDirPath)) DeleteDirectory(targDirPath);
                            MoveDirectory(dir, targDirPath);
                        }
                        catch (Exception)
                        {
                            log(string.Format("*** Error moving folder '{0}' from '{1}' to Installation folder", dir, packDir));
                            res = false;
                            // Package folders are matched to repository lines by name:
                            // Packages\Core blanks the line starting with "Core.jz|", so the
                            // folder name must equal the archive's base name.
                            for (int h = 0; h < mw.ServerRepoList.Length; h++)
                            {
                                string pckgName = System.IO.Path.GetFileName(packDir);
                                if (mw.ServerRepoList[h].StartsWith(pckgName + ".jz|"))
                                    mw.ServerRepoList[h] = "";
                                else if (mw.ServerRepoList[h].StartsWith("Version:"))
                                    mw.ServerRepoList[h] = "Version: corrupted.";
                            }
                        }
                    }

                    // Move files
                    foreach (var file in Directory.GetFiles(packDir))
                    {
                        var fName = System.IO.Path.GetFileName(file);

                        try
                        {
                            // Top-level files overwrite their namesakes in the installation folder
                            // one by one.
                            var targFile = System.IO.Path.Combine(installationFolder, fName);
                            if (File.Exists(targFile)) File.Delete(targFile);
                            File.Move(file, targFile);
                        }
                        catch (Exception)
                        {
                            // For the post-update files the failure is ignored: res is left
                            // unchanged and the package keeps its line in the new list.
                            if (!_postUpdateFiles.Contains(fName))
                            {
                                res = false;
                                log(string.Format("*** Error moving file '{0}' from '{1}' to Installation folder", file, packDir));
                                for (int h = 0; h < mw.ServerRepoList.Length; h++)
                                {
                                    string pckgName = System.IO.Path.GetFileName(packDir);
                                    if (mw.ServerRepoList[h].StartsWith(pckgName + ".jz|"))
                                        mw.ServerRepoList[h] = "";
                                    else if (mw.ServerRepoList[h].StartsWith("Version:"))
                                        mw.ServerRepoList[h] = "Version: corrupted.";
                                }
                            }
                        }
                    }

                    log(string.Format("Moving files of '{0}' to Installation folder - done.", packDir));
                    MovePrBar();
                }

                // Regenerate repo list file
                string repoListFilePath = System.IO.Path.Combine(installationFolder, "_repository.list");
                if (File.Exists(repoListFilePath)) File.Delete(repoListFilePath);
                // Blanked entries are written as empty lines.
                File.WriteAllLines(repoListFilePath, mw.ServerRepoList);

                // Grant access
                GrantDirAccess(installationFolder, FileSystemRights.ReadAndExecute);
                GrantDirAccess(System.IO.Path.GetDirectoryName(this._logFile), FileSystemRights.FullControl);
                GrantFileAccess(System.IO.Path.Combine(installationFolder, "Fennotra Construction Tools.exe"), FileSystemRights.ReadAndExecute);
            }
            catch (Exception ex)
            {
                // Only the exception's message and its first inner message are logged, not the
                // stack trace.
                if (ex.Message != null) log(ex.Message);
                if (ex.InnerException != null && ex.InnerException.Message != null) log(ex.InnerException.Message);
                res = false;
            }

            // One final step is counted even after a failure, before the outcome is logged.
            MovePrBar();
            log(string.Format("Steps: {0}", uc2PrBar.Value));

            log(res ? "Update completed successfully." : "*** Update completed with ERRORS!");
            return res;
        }

        /// <summary>
        /// A separator is appended to the base so that a sibling folder doesn't count as inside it,
        /// and the comparison ignores case as Windows paths do. Example: base C:\X\tmp becomes
        /// C:\X\tmp\, and C:\X\tmp2\a.jz doesn't start with it.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string baseFull = System.IO.Path.GetFullPath(baseDir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private void GrantDirAccess(string fullPath, FileSystemRights fsr)
        {
            DirectoryInfo dInfo = new DirectoryInfo(fullPath);
            GrantDirInfoAccess(dInfo, fsr);
        }
        /// <summary>
        /// Adds an Allow rule for Everyone to this folder, then recurses into every subfolder and
        /// file so each gets its own explicit rule. NoPropagateInherit limits inheritance to
        /// immediate children, so the recursion is what reaches deeper levels.
        /// </summary>
        private void GrantDirInfoAccess(DirectoryInfo dInfo, FileSystemRights fsr)
        {
            // Add the FileSystemAccessRule to the security settings.
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                fsr, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));

            // Set the new access settings.
            dInfo.SetAccessControl(dSecurity);
            dInfo.GetDirectories().ToList().ForEach(d => GrantDirInfoAccess(d, fsr));
            dInfo.GetFiles().ToList().ForEach(f => GrantFileInfoAccess(f, fsr));
        }

        private void GrantFileAccess(string fullPath, FileSystemRights fsr)
        {
            FileInfo fInfo = new FileInfo(fullPath);
            GrantFileInfoAccess(fInfo, fsr);
        }
        /// <summary>
        /// Files take a rule without inheritance flags, since files have no children.
        /// </summary>
        private void GrantFileInfoAccess(FileInfo fInfo, FileSystemRights fsr)
        {
            FileSecurity fSecurity = fInfo.GetAccessControl();
            fSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), fsr, AccessControlType.Allow));

            // Set the new access settings.
            fInfo.SetAccessControl(fSecurity);
        }

        /// <summary>
        /// Advances the bar one step and pumps the dispatcher, so the change is drawn before the
        /// next blocking operation.
        /// </summary>
        private double MovePrBar()
        {
            this.uc2PrBar.Value++;
            this.DoEvents();
            return this.uc2PrBar.Value;
        }

        /// <summary>
        /// The update runs synchronously on the UI thread, so nothing would be redrawn until it
        /// ended. Invoking an empty delegate at Background priority blocks until every queued
        /// operation of higher priority, including rendering and input, has run.
        /// </summary>
        private void DoEvents()
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
        }

        /// <summary>
        /// Appends one timestamped line; does nothing until PerformUpdate sets the log file.
        /// </summary>
        private void log(string txt)
        {
            if (!string.IsNullOrWhiteSpace(this._logFile))
            {
                string timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                File.AppendAllText(this._logFile, string.Format("{0} {1}{2}", timeStamp, txt, Environment.NewLine));
            }
        }

        /// <summary>
        /// Runs a tool without a window and waits for it to exit. Standard error lines are logged
        /// as they arrive, while standard output is buffered and logged in one block after exit.
        /// Both streams are read asynchronously from the start, so a full pipe can't stall the
        /// tool. The exit code is not checked; later steps judge success by which files exist.
        /// </summary>
        private void RunCmd(string cmd, string args, string workingDir)
        {
            var sbOutput = new StringBuilder();
            Process pProcess = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = cmd,
                    WorkingDirectory = workingDir,
                    Arguments = args,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true
                }
            };

            pProcess.OutputDataReceived += (sender, output) =>
            {
                sbOutput.AppendLine(output.Data);
            };

            pProcess.ErrorDataReceived += (sender, output) =>
            {
                log(output.Data);
            };

            pProcess.Start();
            pProcess.BeginOutputReadLine();
            pProcess.BeginErrorReadLine();
            pProcess.WaitForExit();
            pProcess.Close();

            log(sbOutput.ToString());
        }

        /// <summary>
        /// Deletes the folder tree, then checks every 256 ms, up to 128 times (about 33 seconds),
        /// until the folder no longer exists. This covers a Windows deletion that completes after
        /// the call returns while other handles are still open. It always waits at least one
        /// interval and returns quietly if the folder remains.
        /// </summary>
        private void DeleteDirectory(string dir)
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            for (int h = 0; h < 128; h++)
            {
                Thread.Sleep(256);
                if (!Directory.Exists(dir)) break;
            }
        }

        /// <summary>
        /// Rebuilds the tree under dest by replacing the src prefix in each path, then copies every
        /// file with overwrite on. Example: with src tmp\Packages\Core\bin and dest Install\bin,
        /// tmp\Packages\Core\bin\a.dll goes to Install\bin\a.dll.
        /// </summary>
        private void CopyDirectory(string src, string dest)
        {
            //Such custom method is needed to enable overrider option

            Directory.CreateDirectory(dest);

            foreach (string dir in Directory.GetDirectories(src, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dir.Replace(src, dest));
            }

            foreach (string file in Directory.GetFiles(src, "*.*", SearchOption.AllDirectories))
            {
                File.Copy(file, file.Replace(src, dest), true);
            }
        }

        /// <summary>
        /// Copies and then deletes instead of renaming, so the move also works when dest is on
        /// another volume; src is removed only after every file is copied, because a failed copy
        /// throws first.
        /// </summary>
        private void MoveDirectory(string src, string dest)
        {
            CopyDirectory(src, dest);
            DeleteDirectory(src);
        }
    }
}
