/*
 * Downloads a document into the downloads folder, showing progress on the bar, then starts the
 * saved file and closes the application. If the file cannot be started, the failure is logged and
 * shown in a message box. A download error is shown with a 401 turned into sign-in text. Both of
 * these paths close the application once their message box is dismissed. Unlike checkout, nothing
 * checks for an existing local copy before downloading.
 */
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Interfaces;
using System;
using System.Windows.Forms;

namespace TELVOVIO.Native.DesktopApp.Views.OpenDocument
{
    public partial class OpenDocumentForm : DocumentJobForm
    {
        private readonly IDocumentService _documentService;
        private readonly IHostingServiceEx _hostingService;
        private readonly OpenDocumentInfo _openDocumentInfo;
        private readonly IDialogServiceEx _dialogService;
        private readonly IFileOperationUtility _fileOperationUtility;
        private readonly ILoggerUtility _loggerUtility;

        public OpenDocumentForm(IDocumentService documentService,
                                IHostingServiceEx hostingService,
                                OpenDocumentInfo openDocumentInfo,
                                IDialogServiceEx dialogService,
                                IFileOperationUtility fileOperationUtility,
                                ILoggerUtility loggerUtility)
        {
            _documentService = documentService;
            _hostingService = hostingService;
            _openDocumentInfo = openDocumentInfo;
            _dialogService = dialogService;
            _fileOperationUtility = fileOperationUtility;
            _loggerUtility = loggerUtility;

            InitializeComponent();
            OpenDocument();
        }

        private void QuitBtn_Click(object sender, EventArgs e)
        {
            _hostingService.CloseApplication();
        }

        private async void OpenDocument()
        {
            await _hostingService.PutTaskDelay(100);

            // The target is the downloads folder, not the checkout folder, so this path never
            // meets the replace prompt.
            await _documentService.GetDocument(_openDocumentInfo.FileName, _hostingService.GetJDDownloadsFolder(),
                totalLength => progressBar1.Maximum = (int)totalLength,
                progress => progressBar1.Value = (int)progress,
                async filePath => //onSuccess
                {
                    try
                    {
                        // StartProcess is used here, not StartProcessForEdit as in checkout.
                        _hostingService.StartProcess(filePath);
                    }
                    catch (Exception ex)
                    {
                        _loggerUtility.Error(ex);
                        await _dialogService.ShowMessageBox($"{filePath} cannot be opened: {ex.Message}");
                    }

                    // The close comes after the catch, so a failed start still ends the
                    // application once its message box is closed.
                    _hostingService.CloseApplication();
                },
                async error => // onError
                {
                    await _dialogService.ShowMessageBox(error.Contains("(401) Unauthorized")
                        ? "Authorization Failed : Please sign-in and try again to open document."
                        : error);
                    _hostingService.CloseApplication();
                });
        }
    }
}
