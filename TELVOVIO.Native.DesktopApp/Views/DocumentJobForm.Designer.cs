namespace TELVOVIO.Native.DesktopApp.Views
{
    partial class DocumentJobForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            tbErrorMessage = new System.Windows.Forms.Label();
            statusLabel = new System.Windows.Forms.Label();
            quitBtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = System.Drawing.Color.White;
            splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.IsSplitterFixed = true;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(splitContainer2);
            splitContainer1.Panel2.BackColor = System.Drawing.Color.White;
            splitContainer1.Panel2.Controls.Add(quitBtn);
            splitContainer1.Size = new System.Drawing.Size(464, 317);
            splitContainer1.SplitterDistance = 261;
            splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            splitContainer2.BackColor = System.Drawing.Color.White;
            splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.IsSplitterFixed = true;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Panel1.BackColor = System.Drawing.Color.White;
            splitContainer2.Panel1.BackgroundImage = Properties.Resources.Fennotra_Enterprise_logo_icon_blue;
            splitContainer2.Panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
            splitContainer2.Panel2.Controls.Add(progressBar1);
            splitContainer2.Panel2.Controls.Add(tbErrorMessage);
            splitContainer2.Panel2.Controls.Add(statusLabel);
            splitContainer2.Size = new System.Drawing.Size(464, 261);
            splitContainer2.SplitterDistance = 142;
            splitContainer2.TabIndex = 0;
            // 
            // progressBar1
            // 
            progressBar1.Location = new System.Drawing.Point(10, 118);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(295, 23);
            progressBar1.TabIndex = 4;
            // 
            // tbErrorMessage
            // 
            tbErrorMessage.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            tbErrorMessage.Location = new System.Drawing.Point(10, 148);
            tbErrorMessage.Name = "tbErrorMessage";
            tbErrorMessage.Size = new System.Drawing.Size(295, 111);
            tbErrorMessage.TabIndex = 3;
            tbErrorMessage.Visible = false;
            // 
            // statusLabel
            // 
            statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            statusLabel.Location = new System.Drawing.Point(7, 56);
            statusLabel.MaximumSize = new System.Drawing.Size(402, 50);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(304, 46);
            statusLabel.TabIndex = 0;
            statusLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // quitBtn
            // 
            quitBtn.Location = new System.Drawing.Point(376, 16);
            quitBtn.Name = "quitBtn";
            quitBtn.Size = new System.Drawing.Size(75, 23);
            quitBtn.TabIndex = 0;
            quitBtn.Text = "Quit";
            quitBtn.UseVisualStyleBackColor = true;
            // 
            // DocumentJobForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = quitBtn;
            ClientSize = new System.Drawing.Size(464, 317);
            Controls.Add(splitContainer1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Name = "DocumentJobForm";
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.SplitContainer splitContainer1;
        protected System.Windows.Forms.SplitContainer splitContainer2;
        protected System.Windows.Forms.Label statusLabel;
        protected System.Windows.Forms.Button quitBtn;
        protected System.Windows.Forms.Label tbErrorMessage;
        protected System.Windows.Forms.ProgressBar progressBar1;
    }
}
