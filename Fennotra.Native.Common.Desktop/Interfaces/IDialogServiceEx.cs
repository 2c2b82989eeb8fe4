/*
 * Extends the dialog service contract with overloads taking an optional IWin32Window owner for
 * message boxes and prompts, with the prompt reporting a DialogResult.
 */
using Fennotra.Native.Common.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Fennotra.Native.Common.Desktop.Interfaces
{
    public interface IDialogServiceEx : IDialogService
    {
        Task ShowMessageBox(string message, IWin32Window owner = null);
        Task<DialogResult> ShowPrompt(string text, string caption, Action onAccept, string acceptString, Action onReject,
            string rejectString, IWin32Window owner = null);
    }
}
