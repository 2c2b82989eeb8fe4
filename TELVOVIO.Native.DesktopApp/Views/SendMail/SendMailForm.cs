/*
 * Prepares a mail in the mail program. When the send-mail info names a zip on the server, the zip
 * is downloaded and extracted into a fresh temporary folder, and that folder's files become
 * attachments. With no zip named, the form goes straight to sending. SendMail then adds the
 * recipients, opens the mail popup with the subject and body, and closes the application. A
 * download error leaves the form open with the aborted status and error text until Quit.
 */
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Interfaces;
using System;
using System.Windows.Forms;

namespace TELVOVIO.Native.DesktopApp.Views.SendMail
{
    public partial class SendMailForm : DocumentJobForm
    {
        private readonly IDocumentService _documentService;
        private readonly IHostingServiceEx _hostingService;
        private readonly SendMailInfo _sendMailInfo;
        private readonly ICompressionUtility _compressionUtility;
        private readonly IMailApi _mailApi;

        public SendMailForm(IDocumentService documentService,
                            IHostingServiceEx hostingService,
                            SendMailInfo sendMailInfo,
                            ICompressionUtility compressionUtility,
                            IMailApi mailApi)
        {
            _documentService = documentService;
            _hostingService = hostingService;
            _sendMailInfo = sendMailInfo;
            _compressionUtility = compressionUtility;
            _mailApi = mailApi;

            InitializeComponent();
            ReadAttachments();
        }

        private void QuitBtn_Click(object sender, EventArgs e)
        {
            _hostingService.CloseApplication();
        }

        /// <summary>
        /// The server's zip of attachments, when there is one, is extracted into a new temporary
        /// folder whose files go with the mail.
        /// </summary>
        private async void ReadAttachments()
        {
            await _hostingService.PutTaskDelay(100);

            // A null or empty zip name means no attachments, so no download happens and the
            // progress bar is never set.
            if (string.IsNullOrEmpty(_sendMailInfo.RemoteZippedFileName))
            {
                SendMail();
                return;
            }

            await _documentService.GetCompressedDocument(_sendMailInfo.RemoteZippedFileName,
                totalLength => progressBar1.Maximum = (int)totalLength,
                progress => progressBar1.Value = (int)progress,
                async tempFilePath => //onSuccess
                {
                    // A folder named by a new GUID under the temp path keeps this run's files
                    // apart from any earlier run's, so ReadDirectory sees only this archive.
                    string attachmentsFolder = _hostingService.PathCombine(_hostingService.GetTempPath(), _hostingService.GUID());
                    _hostingService.CreateDirectory(attachmentsFolder);
                    await _compressionUtility.ExtractArchive(attachmentsFolder, tempFilePath);
                    // Only the zip is deleted; the extracted files stay because the mail refers to
                    // them.
                    _hostingService.DeleteFile(tempFilePath);

                    // Attachments are added before SendMail, so they are in place when the popup
                    // opens.
                    _mailApi.Attachments.AddRange(_hostingService.ReadDirectory(attachmentsFolder));
                    SendMail();
                },
                error => // onError
                {
                    // This error path does not close the application; the user leaves with Quit.
                    statusLabel.Text = "Sending mail operation is aborted.";
                    tbErrorMessage.Text = error.Contains("(401) Unauthorized")
                        ? "Authorization Failed : Please sign-in and try again to send document(s)."
                        : error;
                    tbErrorMessage.Visible = true;
                });
        }

        private void SendMail()
        {
            // Recipients are added here so that both the zip and no-zip paths add them the same
            // way.
            _mailApi.Recipients.AddRange(_sendMailInfo.Recipients);
            _mailApi.SendMailPopup(_sendMailInfo.Subject, _sendMailInfo.Body);
            _hostingService.CloseApplication();
        }
    }
}
