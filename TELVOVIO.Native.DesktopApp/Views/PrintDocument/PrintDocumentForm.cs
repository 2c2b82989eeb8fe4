/*
 * Downloads a zipped set of documents and extracts it into a freshly recreated print folder. Every
 * file in that folder is then sent to the printer with settings chosen through the print API, and
 * each document's outcome is reported to the hub service before the application closes. The
 * constructor wires the events, creates the tray icon and the controls, then starts ReadFiles,
 * whose download callbacks drive the progress bar and, on success, chain extraction and
 * PrintDirFiles. The window hides itself once shown, so the tray icon is the visible sign of work,
 * and each outcome handled in ReadFiles ends by hiding that icon and closing the application.
 */
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.Common.Constants;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Desktop.Services;
using Fennotra.Native.Common.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TELVOVIO.Native.DesktopApp.Views.PrintDocument
{
    public partial class PrintDocumentForm : Form
    {
        private readonly IDocumentService _documentService;
        private readonly IHostingServiceEx _hostingService;
        private readonly ICompressionUtility _compressionUtility;
        private readonly ILoggerUtility _loggerUtility;
        private readonly IPrintApi _printApi;

        private readonly IHubService _hubService;
        private readonly NotifyIcon _notifyIcon;
        private readonly PrintFilesInfo _printFilesInfo;
        /// <summary>
        /// Caps how many PrintFile calls run at once in PrintDocsInBatch; files are not split into
        /// groups of this size.
        /// </summary>
        private readonly int BATCH_SIZE = 10;

        public PrintDocumentForm(IDocumentService documentService,
                                 IHostingServiceEx hostingService,
                                 IHubService hubService,
                                 PrintFilesInfo printFilesInfo,
                                 ICompressionUtility compressionUtility,
                                 ILoggerUtility loggerUtility,
                                 IPrintApi printApi)
        {
            _documentService = documentService;
            _printFilesInfo = printFilesInfo;
            _hostingService = hostingService;
            _compressionUtility = compressionUtility;
            _loggerUtility = loggerUtility;
            _printApi = printApi;
            _hubService = hubService;

            _notifyIcon = new NotifyIcon();
            Init();
            // ReadFiles runs from the constructor, before the form is shown; it is async void, so
            // its first lines set up the controls synchronously here and the rest continues after
            // its first await.
            ReadFiles();
        }

        private void Init()
        {
            Shown += PrintDocumentForm_Shown;
            FormClosing += PrintDocumentForm_FormClosing;
            InitializeNotifyIcon();
            // InitializeComponent runs last in Init, so the controls exist by the time the
            // constructor calls ReadFiles, which touches them straight away.
            InitializeComponent();
        }

        private void InitializeNotifyIcon()
        {
            _notifyIcon.Text = AppSettings.AppName;
            _notifyIcon.Icon = ConvertBitmapToIcon(Properties.Resources.Fennotra_Enterprise_logo_icon_blue);
            _notifyIcon.Visible = true;
        }

        private Icon ConvertBitmapToIcon(Bitmap bitmap)
        {
            // Clones the bitmap as 64-bit ARGB and builds an icon from its HICON handle for the
            // tray.
            return Icon.FromHandle(bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), PixelFormat.Format64bppArgb).GetHicon());
        }

        /// <summary>
        /// Hiding on Shown leaves only the tray icon on screen while the download and printing
        /// continue.
        /// </summary>
        private void PrintDocumentForm_Shown(object sender, EventArgs e)
        {
            // Set the Form to invisible
            this.Visible = false;
        }

        private void PrintDocumentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hides the tray icon when the form closes, matching the other exit paths.
            _notifyIcon.Visible = false;
        }

        private void QuitBtn_Click(object sender, EventArgs e)
        {
            _hostingService.CloseApplication();
        }

        private void PrintBtn_Click(object sender, EventArgs e)
        {
            _loggerUtility.LogDebug("Print Clicked");
            // The returned task is not awaited; PrintDirFiles disables the button first, which
            // stops a second click from starting another run.
            PrintDirFiles();
        }


        private async void ReadFiles()
        {
            printBtn.Visible = false;
            tbErrorMessage.Visible = false;
            tbErrorMessage.Width = 295;
            quitBtn.Visible = false;
            progressBar1.Visible = true;
            this.Update();

            // Awaiting here returns control to the constructor; everything after runs once the
            // delay completes.
            await _hostingService.PutTaskDelay(100);

            await _documentService.GetCompressedDocument(_printFilesInfo.RemoteZippedFileName,
                                                            totalLength =>
                                                             {
                                                                 // The maximum is the download total plus a quarter,
                                                                 // so a finished download fills the bar to 80% and
                                                                 // the rest is set after extraction; for a total of
                                                                 // 4000 the maximum is 4000 + 1000 = 5000.
                                                                 progressBar1.Maximum = (int)totalLength + (int)((totalLength * 25) / 100);
                                                             },
                                                            progress =>
                                                            {
                                                                // Progress values up to the reported total stay
                                                                // below the enlarged maximum, which ProgressBar
                                                                // requires of Value.
                                                                progressBar1.Value = (int)progress;
                                                            },
                                                            async tempFilePath => //onSuccess
                                                            {
                                                                string printFolder = _hostingService.GetJDPrintFolder();
                                                                // Recreating the folder empties it, which matters
                                                                // because PrintDirFiles prints every file found
                                                                // there, not just the files of this archive.
                                                                bool printFolderReady = SetupPrintDirectory(printFolder);
                                                                // Without a renewed, writable Print folder no file is extracted, and nothing is printed.
                                                                if (await ExtractFilesToDirAsync(printFolderReady ? printFolder : null, tempFilePath) == 0)
                                                                {
                                                                    // Zero extracted files, whether from a failed folder
                                                                    // setup, missing write access or an empty archive,
                                                                    // abort without printing and close the application.
                                                                    printFileLabel.Text = "Printing file(s) operation is aborted.";
                                                                    quitBtn.Visible = true;
                                                                    _notifyIcon.Visible = false;
                                                                    _hostingService.CloseApplication();
                                                                    return;
                                                                }

                                                                // Extraction finished, so the bar jumps from the
                                                                // download's share to full.
                                                                progressBar1.Value = progressBar1.Maximum;
                                                                printFileLabel.Text = "Files are read successfully.";
                                                                printBtn.Visible = true;
                                                                // The button is shown but kept disabled because
                                                                // printing starts automatically below;
                                                                // ExtractFilesToDirAsync enabled it, so this undoes
                                                                // that.
                                                                printBtn.Enabled = false;
                                                                quitBtn.Visible = true;
                                                                this.Update();

                                                                // After printing and status reporting finish, the
                                                                // icon is hidden and the application closes without
                                                                // waiting for the user.
                                                                await PrintDirFiles();
                                                                _notifyIcon.Visible = false;
                                                                _hostingService.CloseApplication();
                                                            },
                                                            error => // onError
                                                            {
                                                                printFileLabel.Text = "Printing file(s) operation is aborted.";

                                                                // A 401 in the error text is detected by substring
                                                                // and replaced with a sign-in message; any other
                                                                // error text is shown as received.
                                                                if (error.Contains("(401) Unauthorized"))
                                                                {
                                                                    tbErrorMessage.Text = "Authorization Failed : Please sign-in and try again to print document(s).";
                                                                }
                                                                else
                                                                {
                                                                    tbErrorMessage.Text = error;
                                                                }

                                                                tbErrorMessage.Visible = true;
                                                                quitBtn.Visible = true;
                                                                this.Update();

                                                                // The error path also closes the application right
                                                                // after updating the labels.
                                                                _notifyIcon.Visible = false;
                                                                _hostingService.CloseApplication();
                                                            });
        }

        private bool SetupPrintDirectory(string printFolder)
        {
            try
            {
                // Any existing folder is deleted before being recreated; a failure in either step
                // is logged and reported as false, which later stops extraction.
                if (_hostingService.DirectoryExists(printFolder))
                {
                    _hostingService.DeleteDirectory(printFolder);
                }

                _hostingService.CreateDirectory(printFolder);
                return true;
            }
            catch (Exception ex)
            {
                _loggerUtility.Error(ex);
                return false;
            }

        }

        private async Task<int> ExtractFilesToDirAsync(string folderPath, string tempFilePath)
        {
            int importedFileCounts = 0;

            // A null, empty or blank folder, as passed when setup failed, skips extraction and
            // leaves the count at 0.
            if (!string.IsNullOrEmpty(folderPath) && !string.IsNullOrWhiteSpace(folderPath))
            {
                // The write check also sets the button and error label, so a folder without write
                // access shows "Don't have write access." and extracts nothing.
                if (_documentService.HaveWriteAccess(folderPath))
                {
                    printBtn.Enabled = true;
                    tbErrorMessage.Hide();

                    // The \\?\ prefix is the Windows extended-length path form, which lifts the
                    // usual path-length limit for the extracted files; the returned count is what
                    // ReadFiles tests against zero.
                    importedFileCounts = await _compressionUtility.ExtractArchive(@"\\?\" + folderPath, tempFilePath);
                }
                else
                {
                    tbErrorMessage.Text = "Don't have write access.";
                    printBtn.Enabled = false;
                    tbErrorMessage.Show();
                }
            }
            else
            {
                printBtn.Enabled = false;
            }

            // The downloaded temporary archive is deleted on every branch, including when nothing
            // was extracted.
            _hostingService.DeleteFile(tempFilePath);
            return importedFileCounts;
        }

        private async Task PrintDirFiles()
        {
            printBtn.Enabled = false;

            string printFolder = _hostingService.GetJDPrintFolder();
            // The folder is read here rather than receiving an extracted list, so both the button
            // and the automatic call print its current contents.
            string[] documentsToPrint = _hostingService.ReadDirectory(printFolder);

            // The print API returns either a JSON object of settings or some other text; only text
            // starting with "{" and ending with "}" is used for printing, and anything else is
            // reported as the status of all documents.
            string printSettings = _printApi.OpenPrintSettings();
            _loggerUtility.LogDebug(printSettings);

            // if valid Print Settings ~JSON format {} is recieved, then this code will be executed as following
            // ** do not change the format **
            if (printSettings.StartsWith("{") && printSettings.EndsWith("}"))
            {
                await PrintDocsInBatch(documentsToPrint, printSettings);

                await _hostingService.PutTaskDelay(5000); //putting delay to avoid repeating updates on similar request via Hubservice

                // The count is of files sent to the print API, not of successful prints; each
                // file's own status was reported separately.
                _loggerUtility.LogInfo($"Printed {documentsToPrint.Length} Document(s)");
            }
            else
            {
                // Non-settings text, for example "x", becomes the status "PrintSettings - x" and
                // is sent in one request for every document id, so nothing is printed in this
                // branch.
                printSettings = $"PrintSettings - {printSettings}";

                var docsIds = documentsToPrint.Select(printFilePath => GetDocumentIdFromPath(printFilePath)).ToArray();
                var updateResult = new PrintDocumentsStatus
                {
                    DocsIds = docsIds,
                    Status = printSettings
                };

                // One hub update covers all ids here, and the log line lists them joined with
                // commas.
                var response = await _hubService.UpdatePrintDocumentsStatus(updateResult);
                var info = string.Join(", ", docsIds);
                LogResponse(info, response);
            }
        }

        private Task PrintDocsInBatch(string[] documentsToPrint, string printSettings)
        {
            // Parallel.ForEach blocks the calling thread until every PrintFile call returns, at
            // most ten at a time; only the status posts, started inside the loop, are left for the
            // returned task to await.
            var parallelOptions = new ParallelOptions();

            parallelOptions.MaxDegreeOfParallelism = BATCH_SIZE;
            // The loop body runs on several threads, so the started status tasks are collected in
            // a thread-safe ConcurrentBag.
            var statusUpdates = new ConcurrentBag<Task>();

            Parallel.ForEach(documentsToPrint, parallelOptions, (printFilePath) =>
            {
                // PrintFile's return text is passed on unchanged as that document's status.
                string status = _printApi.PrintFile(printFilePath, printSettings);
                statusUpdates.Add(UpdatePrintDocumentStatus(printFilePath, status));
            });
            return Task.WhenAll(statusUpdates);
        }


        private async Task UpdatePrintDocumentStatus(string printFilePath, string status)
        {


            // Each printed file is reported in its own request with a single id; the log uses the
            // file name rather than the id.
            var docsIds = new[] { GetDocumentIdFromPath(printFilePath) };
            var updateResult = new PrintDocumentsStatus
            {
                DocsIds = docsIds,
                Status = status
            };

            var response = await _hubService.UpdatePrintDocumentsStatus(updateResult);
            var info = _hostingService.GetFileName(printFilePath);
            LogResponse(info, response);
        }

        /// <summary>
        /// The id is the number before the first underscore of the file name: "1234_invoice.pdf"
        /// gives 1234, while "invoice.pdf" or "ab_x.pdf" give 0 because there is no underscore or
        /// TryParse fails and leaves docId at 0.
        /// </summary>
        private long GetDocumentIdFromPath(string printFilePath)
        {
            var fileName = _hostingService.GetFileName(printFilePath);
            int separatorIndex = fileName.IndexOf('_');
            long docId = 0;
            if (separatorIndex >= 0)
            {
                long.TryParse(fileName.Substring(0, separatorIndex), out docId);
            }

            return docId;
        }

        private void LogResponse(string info, HubResponse response)
        {
            // The hub's message is logged at debug level on success and at error level when
            // response.Error is set.
            string report = $"{info} => {response.Message}";
            if (!response.Error)
            {
                _loggerUtility.LogDebug(report);
            }
            else
            {
                _loggerUtility.LogError(report);
            }
        }
    }
}
