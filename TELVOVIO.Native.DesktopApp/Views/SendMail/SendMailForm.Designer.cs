namespace TELVOVIO.Native.DesktopApp.Views.SendMail
{
    partial class SendMailForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // statusLabel
            // 
            statusLabel.Text = "Reading the attachments.";
            // 
            // quitBtn
            // 
            quitBtn.Click += QuitBtn_Click;
            // 
            // SendMailForm
            // 
            Name = "SendMailForm";
            Text = "Fennotra Document Send Mail";
            ResumeLayout(false);

        }

        #endregion
    }
}
