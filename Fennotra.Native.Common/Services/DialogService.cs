/*
 * Abstract base that leaves message boxes and accept/reject prompts, with their callbacks and
 * button texts, to each platform's subclass.
 */
using System;
using System.Threading.Tasks;
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.Common.Services
{
    /// <summary>
    /// Base of each platform's dialog service.
    /// </summary>
    public abstract class DialogService : IDialogService
    {
        public abstract Task ShowMessageBox(string message);

        public abstract Task<int> ShowPrompt(string text, string caption, Action onAccept, string acceptString,
            Action onReject, string rejectString);
    }
}
