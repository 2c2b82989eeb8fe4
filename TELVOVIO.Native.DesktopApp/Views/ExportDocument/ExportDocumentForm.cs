/*
 * Starts the export as soon as the form is built. After a short delay, the document service
 * downloads the zip named in the export info, and the length and progress callbacks drive the
 * progress bar. If the chosen folder is writable, the zip is extracted into it, the temporary zip
 * is deleted and the folder is opened. If it is not writable, or the download fails, the reason is
 * shown in the red error label. The form stays open in every case until Quit closes the
 * application.
 */
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Interfaces;
using System;
using System.Windows.Forms;

namespace TELVOVIO.Native.DesktopApp.Views.ExportDocument
{
    public partial class ExportDocumentForm : DocumentJobForm
    {
        private readonly IDocumentService _documentService;
        private readonly IHubService _hubService;
        private readonly IHostingServiceEx _hostingService;
        private readonly ExportFilesInfo _exportFilesInfo;
        private readonly ICompressionUtility _compressionUtility;
        private readonly ILoggerUtility _loggerUtility;
        private readonly IFileOperationUtility _fileOperationUtility;

        public ExportDocumentForm(IDocumentService documentService,
                                  IHubService hubService,
                                  IHostingServiceEx hostingService,
                                  ExportFilesInfo exportFilesInfo,
                                  ICompressionUtility compressionUtility,
                                  ILoggerUtility loggerUtility,
                                  IFileOperationUtility fileOperationUtility)
        {
            _documentService = documentService;
            _hubService = hubService;
            _hostingService = hostingService;
            _exportFilesInfo = exportFilesInfo;
            _compressionUtility = compressionUtility;
            _loggerUtility = loggerUtility;
            _fileOperationUtility = fileOperationUtility;

            InitializeComponent();
            // ExportFiles is async void, so the constructor returns at its first await and nothing
            // here waits for the export to finish.
            ExportFiles();
        }

        private void QuitBtn_Click(object sender, EventArgs e)
        {
            _hostingService.CloseApplication();
        }

        private async void ExportFiles()
        {
            // Awaiting the delay hands control back to the constructor, which then returns before
            // the download begins.
            await _hostingService.PutTaskDelay(100);

            // ProgressBar throws when Value leaves 0..Maximum, so these casts rely on the total
            // length being reported before progress reaches the bar.
            await _documentService.GetCompressedDocument(_exportFilesInfo.RemoteZippedFileName,
                totalLength => progressBar1.Maximum = (int)totalLength,
                progress => progressBar1.Value = (int)progress,
                async tempFilePath => //onSuccess
                {
                    string folderPath = _exportFilesInfo.SelectedDirectoryPath;
                    if (_documentService.HaveWriteAccess(folderPath))
                    {
                        // The \\?\ prefix is the Windows extended-length path form, which lets
                        // deep target paths past the usual length limit. The returned count feeds
                        // the status, so 3 gives "3 file(s) exported successfully."
                        int exportedFileCount = await _compressionUtility.ExtractArchive(@"\\?\" + folderPath, tempFilePath);
                        _hostingService.DeleteFile(tempFilePath);

                        statusLabel.Text = $"{exportedFileCount} file(s) exported successfully.";
                        _loggerUtility.LogInfo($"Exported {exportedFileCount} file(s) to {folderPath}");
                        _hostingService.OpenDirectory(folderPath);
                    }
                    else
                    {
                        // The temporary zip is deleted on this branch too, so a refused export
                        // leaves nothing behind.
                        _hostingService.DeleteFile(tempFilePath);
                        ShowError("Don't have write access.");
                    }
                },
                error => // onError
                {
                    // Any error text containing "(401) Unauthorized" becomes a sign-in message;
                    // all other text is shown unchanged.
                    ShowError(error.Contains("(401) Unauthorized")
                        ? "Authorization Failed : Please sign-in and try again to export document(s)."
                        : error);
                });
        }

        /// <summary>
        /// Sets the aborted status, shows and logs the error, and leaves the form open for the user
        /// to quit.
        /// </summary>
        private void ShowError(string error)
        {
            statusLabel.Text = "Exporting file(s) operation is aborted.";
            tbErrorMessage.Text = error;
            tbErrorMessage.Visible = true;
            _loggerUtility.LogError(error);
        }
    }
}
