/*
 * Sends mail by writing the recipients, subject, body and attachment paths to a temporary file and
 * starting a separate SendMail.exe beside the application with that file's path. Both public send
 * calls share one private routine, so popup and direct sending behave the same here. Recipients
 * and Attachments are inherited lists that must be filled before a send call. The helper program
 * splits the file on the divider text, so the written order and layout must stay in step with it.
 */
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Fennotra.Native.BusinessLayer.Services;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.BusinessLayer.Desktop.Services
{
    public class MailAPIWindow : MailApi
    {
        private IDialogServiceEx _dialogService;
        private IHostingServiceEx _hostingService;
        // this is important for writing to file and readint back in SendMail.exe
        private string _divider = "_______  (d  i  v  i  d  e  r)  ______";//non-latin character are not supported

        public MailAPIWindow(IDialogServiceEx dialogService, IHostingServiceEx hostingService)
        {
            _dialogService = dialogService;
            _hostingService = hostingService;
        }

        /// <summary>
        /// Shows no popup of its own and takes the same path as a direct send.
        /// </summary>
        public override int SendMailPopup(string strSubject, string strBody)
        {
            return SendMail(strSubject, strBody);
        }

        public override int SendMailDirect(string strSubject, string strBody)
        {
            return SendMail(strSubject, strBody);
        }

        /// <summary>
        /// Writes the temporary file, starts the helper and returns at once without waiting for it,
        /// so the mail may still be unsent when this returns.
        /// </summary>
        private int SendMail(string strSubject, string strBody)
        {
            // A fresh GUID name for each call keeps concurrent sends from overwriting each other's
            // file.
            string newPath = _hostingService.PathCombine(_hostingService.GetTempPath(), _hostingService.GUID());//use GUID for unique name

            using (StreamWriter sw = new StreamWriter(newPath))
            {
                foreach (string command in Recipients)
                {
                    sw.Write(command);
                    sw.Write(";");
                }

                sw.Write(sw.NewLine);
                sw.Write(_divider);
                sw.Write(sw.NewLine);
                sw.Write(strSubject);

                sw.Write(sw.NewLine);
                sw.Write(_divider);
                sw.Write(sw.NewLine);
                sw.Write(strBody);

                sw.Write(sw.NewLine);
                sw.Write(_divider);
                sw.Write(sw.NewLine);
                // Attachment paths are joined with "|" in the same way, for example
                // "C:\a.txt|C:\b.txt|".
                foreach (string command in Attachments)
                {
                    sw.Write(command);
                    sw.Write("|");
                }

                sw.Write(sw.NewLine);
                sw.Write(_divider);
                sw.Write(sw.NewLine);

                sw.Flush();
            } // The file is closed after this comment.

            // Quoting the argument keeps a temp path that contains spaces as one argument for the
            // helper.
            Process appProcess = new Process //this is for SendMail
            {
                StartInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = _hostingService.PathCombine(Application.StartupPath, "SendMail.exe"),
                    Arguments = "\"" + newPath + "\""
                },
            };

            appProcess.Start();
            // Disposing only releases this handle; the helper keeps running on its own.
            appProcess.Dispose();

            // Always 0, whether or not the helper later succeeds.
            return 0;

        }

    }
}
