/*
 * Collects recipients and attachments in lists, then sends a subject and body to mail, as a popup
 * or directly.
 */
using System.Collections.Generic;

namespace Fennotra.Native.BusinessLayer.Interfaces
{
    public interface IMailApi
    {
        List<string> Recipients { get; }
        List<string> Attachments { get; }
        int SendMailPopup(string strSubject, string strBody);
        int SendMailDirect(string strSubject, string strBody);
    }
}
