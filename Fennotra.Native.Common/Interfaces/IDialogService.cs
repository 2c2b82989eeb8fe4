using System;
using System.Threading.Tasks;

namespace Fennotra.Native.Common.Interfaces
{
    /// <summary>
    /// Message boxes and accept/reject prompts of the host platform.
    /// </summary>
    public interface IDialogService
    {
        Task ShowMessageBox(string message);

        Task<int> ShowPrompt(string text, string caption, Action onAccept, string acceptString, Action onReject,
            string rejectString);
    }
}
