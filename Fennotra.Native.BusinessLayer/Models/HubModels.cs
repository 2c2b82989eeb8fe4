/*
 * Print status of documents posted to the hub, and the hub's answer with an error flag and
 * message.
 */
namespace Fennotra.Native.BusinessLayer.Models
{
    public class PrintDocumentsStatus
    {
        public long[] DocsIds { get; set; }
        public string Status { get; set; }
    }

    public class HubResponse
    {
        public bool Error { get; set; }
        public string Message { get; set; }
    }
}
