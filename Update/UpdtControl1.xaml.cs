/*
 * Shows the installed and server versions and fetches the server's package list. Init reads the
 * version from the main window's local repository list. GetServerRepoList asks the web API for the
 * repository URL, stores it on the main window and downloads that repository's list.
 * SetServerVersion compares the version line of the main window's server list with the local
 * version to decide whether an update is offered.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using Update.Properties;

namespace Update
{
    /// <summary>
    /// Interaction logic for UpdtControl1.xaml
    /// </summary>
    public partial class UpdtControl1 : UserControl
    {
        /// <summary>
        /// Prefix of the line that carries the version in both repository lists; the version is the
        /// text after it, including any leading space.
        /// </summary>
        const string verKey = "Version:";
        private MainWindow _mw = null;
        private string _curVersion = "Unknown";
        private const string API_VARIABLE = @"FennotraWebApi";
        public UpdtControl1()
        {
            InitializeComponent();
        }

        public void Init(MainWindow mw)
        {
            this._mw = mw;

            try
            {
                // If no line starts with the key, FirstOrDefault returns null and Trim throws; the
                // empty catch then leaves the version as "Unknown".
                var verLine = mw.LocalRepoList.FirstOrDefault(line => line.StartsWith(verKey)).Trim();
                _curVersion = verLine.Substring(verKey.Length);

            }
            catch (Exception)
            {

            }
            lblText2.Content = "Current Version: " + _curVersion;
        }

        public Boolean SetServerVersion()
        {
            Boolean res = false;

            if (_mw.ServerRepoList == null)
            {
                lblText3.Content = "Remote server is not available.";
            }
            else
            {
                string serverVersion = _mw.ServerRepoList.FirstOrDefault(line => line.StartsWith(verKey))?.Substring(verKey.Length);

                // Any difference counts as an update, not only a higher version. Local "Version:
                // 2.3" and server "Version: 2.4" give " 2.3" and " 2.4", so res is true. A server
                // list without a version line gives null and shows "No updates".
                res = serverVersion != null && serverVersion != _curVersion;

                lblText3.Content = res ? "Server  Version: " + serverVersion : "No updates";
            }
            return res;
        }

        public string[] GetServerRepoList()
        {
            string[] res = null;

            string fennotraRepoEnvMode = Environment.GetEnvironmentVariable("FennotraRepo", EnvironmentVariableTarget.Machine);
            try
            {
                var webApi = Environment.GetEnvironmentVariable(API_VARIABLE, EnvironmentVariableTarget.Machine);
                // A machine-level environment variable, when set, overrides the API base address
                // from settings.
                var url = string.IsNullOrEmpty(webApi) ?$"{Settings.Default.WEB_API}/GetAppRepo" : $"{webApi}/GetAppRepo";

                var postData = string.Format("{{\"app\":\"JNA\",\"mode\":\"{0}\",\"token\":\"<API_TOKEN>\"}}", fennotraRepoEnvMode);

                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";

                    string repoApiInfoTxt = client.UploadString(url, postData);
                    if (!string.IsNullOrEmpty(repoApiInfoTxt))
                    {
                        // The API answers with the repository URL, possibly as a quoted JSON
                        // string, so spaces and quotes are trimmed from both ends.
                        string repoUrl = repoApiInfoTxt.Trim(new char[] { ' ', '\"' });
                        // Package downloads in the update step append file names to this base
                        // address.
                        _mw.RepoUrl = repoUrl;
                        res = client.DownloadString(repoUrl + "/_repository.list").Split('\n');
                        // Splitting on '\n' and trimming '\r' handles lists with either line
                        // ending.
                        for (int h = 0; h < res.Length; h++) { res[h] = res[h].Trim(' ', '\r'); }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any failure, including network errors, returns null, the value SetServerVersion
            // treats as the server being unavailable; RepoUrl may already have been set if only
            // the list download failed.
            return res;
        }
    }
}
