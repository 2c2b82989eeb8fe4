/*
 * Lets the user pick the folder that a later export writes into, and passes that choice to the
 * hub. The folder dialog opens once the form is shown, starting in the downloads folder, which is
 * created first. Cancelling the dialog closes the application. A folder without write access shows
 * an error and reveals Choose Again, which reruns the same method. A hub error is shown with no
 * retry button. Success shows and logs the folder, then closes the application.
 */
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Interfaces;
using System;
using System.Windows.Forms;

namespace TELVOVIO.Native.DesktopApp.Views.SelectFolder
{
    public partial class SelectFolderForm : DocumentJobForm
    {
        private readonly IDocumentService _documentService;
        private readonly IHubService _hubService;
        private readonly IHostingServiceEx _hostingService;
        private readonly ICompressionUtility _compressionUtility;
        private readonly ILoggerUtility _loggerUtility;
        private readonly IFileOperationUtility _fileOperationUtility;

        public SelectFolderForm(IDocumentService documentService,
                                IHubService hubService,
                                IHostingServiceEx hostingService,
                                ICompressionUtility compressionUtility,
                                ILoggerUtility loggerUtility,
                                IFileOperationUtility fileOperationUtility)
        {
            _documentService = documentService;
            _hubService = hubService;
            _hostingService = hostingService;
            _compressionUtility = compressionUtility;
            _loggerUtility = loggerUtility;
            _fileOperationUtility = fileOperationUtility;

            InitializeComponent();
            // This job downloads nothing, so the bar stays hidden.
            progressBar1.Visible = false;
            // The dialog opens on Shown rather than in the constructor, so its owner passed to
            // ShowDialog(this) is already visible.
            Shown += (sender, e) => ChooseFolder();
        }

        private void QuitBtn_Click(object sender, EventArgs e)
        {
            _hostingService.CloseApplication();
        }

        private void ChooseBtn_Click(object sender, EventArgs e)
        {
            ChooseFolder();
        }

        /// <summary>
        /// A writable folder goes to the hub, which hands it to the web app for a later export.
        /// </summary>
        private async void ChooseFolder()
        {
            // Hiding these first clears an earlier failed attempt when Choose Again runs this
            // method again.
            chooseBtn.Visible = false;
            tbErrorMessage.Visible = false;

            string downloadsFolder = _hostingService.GetJDDownloadsFolder();
            // Creating the folder first gives the dialog an existing folder to start in.
            _hostingService.CreateDirectory(downloadsFolder);

            string folderPath;
            using (var dialog = new FolderBrowserDialog { SelectedPath = downloadsFolder })
            {
                // Any result other than OK ends the application without telling the hub.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    _hostingService.CloseApplication();
                    return;
                }

                folderPath = dialog.SelectedPath;
            }

            if (!_documentService.HaveWriteAccess(folderPath))
            {
                ShowError("Don't have write access.");
                // Only this failure offers another try. After a hub error the user can only quit.
                chooseBtn.Visible = true;
                return;
            }

            var response = await _hubService.UpdateSelectedFolder(folderPath);
            if (response.Error)
            {
                ShowError(response.Message);
                return;
            }

            statusLabel.Text = $"Selected folder: {folderPath}";
            _loggerUtility.LogInfo(statusLabel.Text);
            // Update paints the new label text immediately, so it is drawn before the application
            // closes.
            Update();
            _hostingService.CloseApplication();
        }

        /// <summary>
        /// Unlike the export form, this leaves the status label unchanged and only shows and logs
        /// the error.
        /// </summary>
        private void ShowError(string error)
        {
            tbErrorMessage.Text = error;
            tbErrorMessage.Visible = true;
            _loggerUtility.LogError(error);
        }
    }
}
