/*
 * Plain holders for what each action needs: the server's zip name and target folder for an export,
 * the zip name for printing, mail fields with an optional attachment zip, and a file name for
 * checkout or opening.
 */
using System.Collections.Generic;

namespace Fennotra.Native.BusinessLayer.Models
{
    public class ExportFilesInfo
    {
        public string RemoteZippedFileName { get; set; }
        public string SelectedDirectoryPath { get; set; }
    }

    public class PrintFilesInfo
    {
        public string RemoteZippedFileName { get; set; }
    }

    public class SendMailInfo
    {
        public List<string> Recipients { get; set; } = new List<string>();
        public string Subject { get; set; }
        public string Body { get; set; }

        /// <summary>
        /// The server's zip of the attachments; none when empty.
        /// </summary>
        public string RemoteZippedFileName { get; set; }
    }

    public class CheckoutDocInfo
    {
        public string FileName { get; set; }
    }

    public class OpenDocumentInfo
    {
        public string FileName { get; set; }
    }
}
