namespace TELVOVIO.Native.DesktopApp.Views.OpenDocument
{
    partial class CheckoutForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // statusLabel
            // 
            statusLabel.Text = "Downloading the document for editing.";
            // 
            // quitBtn
            // 
            quitBtn.Click += QuitBtn_Click;
            // 
            // CheckoutForm
            // 
            Name = "CheckoutForm";
            Text = "Fennotra Document Checkout";
            ResumeLayout(false);

        }

        #endregion
    }
}
