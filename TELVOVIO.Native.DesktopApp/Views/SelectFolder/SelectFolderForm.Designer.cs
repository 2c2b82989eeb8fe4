namespace TELVOVIO.Native.DesktopApp.Views.SelectFolder
{
    partial class SelectFolderForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            SuspendLayout();
            chooseBtn = new System.Windows.Forms.Button();
            // 
            // chooseBtn
            // 
            chooseBtn.Location = new System.Drawing.Point(279, 16);
            chooseBtn.Name = "chooseBtn";
            chooseBtn.Size = new System.Drawing.Size(91, 23);
            chooseBtn.TabIndex = 1;
            chooseBtn.Text = "Choose Again";
            chooseBtn.UseVisualStyleBackColor = true;
            chooseBtn.Visible = false;
            chooseBtn.Click += ChooseBtn_Click;
            splitContainer1.Panel2.Controls.Add(chooseBtn);
            // 
            // statusLabel
            // 
            statusLabel.Text = "Choose the folder for the exported documents.";
            // 
            // quitBtn
            // 
            quitBtn.Click += QuitBtn_Click;
            // 
            // SelectFolderForm
            // 
            Name = "SelectFolderForm";
            Text = "Fennotra Document Select Folder";
            ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button chooseBtn;
    }
}
