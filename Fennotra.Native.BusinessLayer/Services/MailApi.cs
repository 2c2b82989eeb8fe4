/*
 * Holds recipient and attachment lists for platform subclasses, which implement both send methods.
 */
using System.Collections.Generic;
using Fennotra.Native.BusinessLayer.Interfaces;

namespace Fennotra.Native.BusinessLayer.Services
{
    /// <summary>
    /// Base of each platform's mail program hand-over.
    /// </summary>
    public abstract class MailApi : IMailApi
    {
        /// <summary>
        /// The send methods take only subject and body, so implementations read these lists, which
        /// callers fill.
        /// </summary>
        public List<string> Recipients { get; } = new List<string>();
        public List<string> Attachments { get; } = new List<string>();
        public abstract int SendMailPopup(string strSubject, string strBody);
        public abstract int SendMailDirect(string strSubject, string strBody);
    }
}
