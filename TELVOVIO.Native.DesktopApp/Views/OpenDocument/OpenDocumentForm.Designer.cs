namespace TELVOVIO.Native.DesktopApp.Views.OpenDocument
{
    partial class OpenDocumentForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // statusLabel
            // 
            statusLabel.Text = "Downloading the document.";
            // 
            // quitBtn
            // 
            quitBtn.Click += QuitBtn_Click;
            // 
            // OpenDocumentForm
            // 
            Name = "OpenDocumentForm";
            Text = "Fennotra Document Open";
            ResumeLayout(false);

        }

        #endregion
    }
}
