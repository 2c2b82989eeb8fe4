/*
 * Checks a document out for editing. After a short delay it builds the path the file would have in
 * the checkout folder, and if a file is already there it asks whether to replace it with the
 * server's copy. Keeping the local copy opens that file for editing at once. Otherwise the
 * document service downloads the file into the checkout folder and passes the saved path to
 * OpenForEdit. Each path shown ends by closing the application: after the editor starts, after a
 * start failure is reported, or after a download error is shown.
 */
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TELVOVIO.Native.DesktopApp.Views.OpenDocument
{
    public partial class CheckoutForm : DocumentJobForm
    {
        private readonly IDocumentService _documentService;
        private readonly IHostingServiceEx _hostingService;
        private readonly CheckoutDocInfo _checkoutDocInfo;
        private readonly IDialogServiceEx _dialogService;
        private readonly IFileOperationUtility _fileOperationUtility;
        private readonly ILoggerUtility _loggerUtility;

        public CheckoutForm(IDocumentService documentService,
                            IHostingServiceEx hostingService,
                            CheckoutDocInfo checkoutDocInfo,
                            IDialogServiceEx dialogService,
                            IFileOperationUtility fileOperationUtility,
                            ILoggerUtility loggerUtility)
        {
            _documentService = documentService;
            _hostingService = hostingService;
            _checkoutDocInfo = checkoutDocInfo;
            _dialogService = dialogService;
            _fileOperationUtility = fileOperationUtility;
            _loggerUtility = loggerUtility;

            InitializeComponent();
            CheckoutDocument();
        }

        private void QuitBtn_Click(object sender, EventArgs e)
        {
            _hostingService.CloseApplication();
        }

        /// <summary>
        /// A file of the same name already checked out is replaced only when the prompt is accepted.
        /// </summary>
        private async void CheckoutDocument()
        {
            await _hostingService.PutTaskDelay(100);

            string checkoutFolder = _hostingService.GetJDCheckoutFolder();
            string filePath = _hostingService.PathCombine(checkoutFolder, _hostingService.GetFileName(_checkoutDocInfo.FileName));

            if (_fileOperationUtility.FileExists(filePath))
            {
                // Both button actions are empty, so only the returned DialogResult counts. Any
                // answer other than OK, such as closing the prompt with Escape, keeps the local
                // copy.
                var answer = await _dialogService.ShowPrompt($"{_hostingService.GetFileName(filePath)} is already checked out. Replace it with the server's copy?",
                    "Checkout", () => { }, "Replace", () => { }, "Keep");
                if (answer != DialogResult.OK)
                {
                    _loggerUtility.LogInfo($"Kept the local copy of {filePath}");
                    // The download is skipped entirely, and the unchanged local file is opened.
                    await OpenForEdit(filePath);
                    return;
                }
            }

            // OpenForEdit is passed as the success callback, so the downloaded file's path goes
            // straight to the editor, which then ends the application.
            await _documentService.GetDocument(_checkoutDocInfo.FileName, checkoutFolder,
                totalLength => progressBar1.Maximum = (int)totalLength,
                progress => progressBar1.Value = (int)progress,
                OpenForEdit,
                async error => // onError
                {
                    // The message box is awaited before closing, so the user sees the error, with
                    // a 401 turned into sign-in text.
                    await _dialogService.ShowMessageBox(error.Contains("(401) Unauthorized")
                        ? "Authorization Failed : Please sign-in and try again to checkout document."
                        : error);
                    _hostingService.CloseApplication();
                });
        }

        /// <summary>
        /// Starts the file for editing and closes the application whether or not the start
        /// succeeds. A failure is logged and shown first, and the close waits until that message
        /// box is dismissed.
        /// </summary>
        private async Task OpenForEdit(string filePath)
        {
            try
            {
                _hostingService.StartProcessForEdit(filePath);
            }
            catch (Exception ex)
            {
                _loggerUtility.Error(ex);
                await _dialogService.ShowMessageBox($"{filePath} cannot be opened for editing: {ex.Message}");
            }

            _hostingService.CloseApplication();
        }
    }
}
