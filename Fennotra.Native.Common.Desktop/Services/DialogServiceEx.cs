using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Fennotra.Native.Common.Desktop.Services
{
    /// <summary>
    /// Desktop dialog service that adds an optional owner window to message boxes and accept/reject
    /// prompts.
    /// </summary>
    public class DialogServiceEx : DialogService, IDialogServiceEx
    {
        public override async Task ShowMessageBox(string message)
        {
            await ShowMessageBox(message, null);
        }

        public override async Task<int> ShowPrompt(string text, string caption, Action onAccept, string acceptString,
            Action onReject, string rejectString)
        {
            // The cast is needed because the base contract returns an int, while the overload
            // returns a DialogResult (OK or Cancel).
            return (int) await ShowPrompt(text, caption, onAccept, acceptString, onReject, rejectString, null);
        }

        public async Task ShowMessageBox(string message, IWin32Window owner = null)
        {
            // With an owner, the box is shown on the caller's thread, which is the owner's; with no
            // owner, it is shown without a parent window on a thread-pool thread.
            if (owner != null)
                MessageBox.Show(owner, message);
            else
                await Task.Run(() =>
                {
                    return MessageBox.Show(message);
                });
        }

        public async Task<DialogResult> ShowPrompt(string text, string caption, Action onAccept, string acceptString,
            Action onReject, string rejectString, IWin32Window owner = null)
        {
            // ControlBox is false, so the prompt can only be closed by one of its two buttons or
            // by Enter/Esc.
            var prompt = new Form
            {
                Width = 500,
                Height = 150,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = caption,
                StartPosition = FormStartPosition.CenterScreen,
                ControlBox = false
            };
            var textLabel = new Label {Left = 50, Top = 20, Text = text, Width = 400, Height = 100, AutoSize = false};
            var cancel = new Button
            {
                Text = rejectString,
                Left = 290,
                Width = 75,
                Top = 70,
                DialogResult = DialogResult.Cancel
            };
            // The button's DialogResult closes the dialog anyway; the callback still runs after
            // Close, so onReject must not be null.
            cancel.Click += (sender, e) =>
            {
                prompt.Close();
                onReject();
            };

            var confirmation = new Button
            {
                Text = acceptString,
                Left = 375,
                Width = 75,
                Top = 70,
                DialogResult = DialogResult.OK
            };
            // onAccept must not be null, or clicking the accept button throws after the dialog has
            // closed.
            confirmation.Click += (sender, e) =>
            {
                prompt.Close();
                onAccept();
            };
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(cancel);
            prompt.Controls.Add(textLabel);
            // Enter maps to the accept button and Esc to the reject button, so both keys still run
            // the callbacks.
            prompt.AcceptButton = confirmation;
            prompt.CancelButton = cancel;

            // Only an owner that is a Form parents the dialog, shown on the caller's thread, which is
            // the owner's; any other IWin32Window is left out. The prompt is disposed once closed.
            if (owner is Form)
                using (prompt)
                    return prompt.ShowDialog(owner);
            return await Task.Run(() =>
            {
                using (prompt)
                    return prompt.ShowDialog();
            });
        }
    }
}
