namespace TELVOVIO.Native.DesktopApp.Views.ExportDocument
{
    partial class ExportDocumentForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // statusLabel
            // 
            statusLabel.Text = "Reading files to be exported.";
            // 
            // quitBtn
            // 
            quitBtn.Click += QuitBtn_Click;
            // 
            // ExportDocumentForm
            // 
            Name = "ExportDocumentForm";
            Text = "Fennotra Document Export Files";
            ResumeLayout(false);

        }

        #endregion
    }
}
