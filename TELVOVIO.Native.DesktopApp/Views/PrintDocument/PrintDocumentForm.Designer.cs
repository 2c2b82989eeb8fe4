using TELVOVIO.Native.DesktopApp.Properties;

namespace TELVOVIO.Native.DesktopApp.Views.PrintDocument
{
    partial class PrintDocumentForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintDocumentForm));
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            tbErrorMessage = new System.Windows.Forms.Label();
            printFileLabel = new System.Windows.Forms.Label();
            printBtn = new System.Windows.Forms.Button();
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
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.BackColor = System.Drawing.Color.White;
            splitContainer1.Panel2.Controls.Add(printBtn);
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
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.BackColor = System.Drawing.Color.White;
            splitContainer2.Panel1.BackgroundImage = Properties.Resources.Fennotra_Enterprise_logo_icon_blue;
            splitContainer2.Panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
            splitContainer2.Panel2.Controls.Add(progressBar1);
            splitContainer2.Panel2.Controls.Add(tbErrorMessage);
            splitContainer2.Panel2.Controls.Add(printFileLabel);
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
            progressBar1.Visible = false;
            // 
            // tbErrorMessage
            // 
            tbErrorMessage.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            tbErrorMessage.Location = new System.Drawing.Point(10, 148);
            tbErrorMessage.Name = "tbErrorMessage";
            tbErrorMessage.Size = new System.Drawing.Size(214, 111);
            tbErrorMessage.TabIndex = 3;
            tbErrorMessage.Text = "Don't have write access.";
            tbErrorMessage.Visible = false;
            // 
            // printFileLabel
            // 
            printFileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            printFileLabel.Location = new System.Drawing.Point(7, 56);
            printFileLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            printFileLabel.MaximumSize = new System.Drawing.Size(402, 50);
            printFileLabel.Name = "printFileLabel";
            printFileLabel.Size = new System.Drawing.Size(304, 46);
            printFileLabel.TabIndex = 0;
            printFileLabel.Text = "Reading files to be printed.";
            printFileLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // printBtn
            // 
            printBtn.Enabled = false;
            printBtn.Location = new System.Drawing.Point(279, 16);
            printBtn.Name = "printBtn";
            printBtn.Size = new System.Drawing.Size(91, 23);
            printBtn.TabIndex = 1;
            printBtn.Text = "Send To Printer";
            printBtn.UseVisualStyleBackColor = true;
            printBtn.Click += PrintBtn_Click;
            // 
            // quitBtn
            // 
            quitBtn.Location = new System.Drawing.Point(376, 16);
            quitBtn.Name = "quitBtn";
            quitBtn.Size = new System.Drawing.Size(75, 23);
            quitBtn.TabIndex = 0;
            quitBtn.Text = "Quit";
            quitBtn.UseVisualStyleBackColor = true;
            quitBtn.Click += QuitBtn_Click;
            // 
            // PrintDocumentForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(464, 317);
            Controls.Add(splitContainer1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "PrintDocumentForm";
            Text = "Fennotra Document Print Files";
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

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Label printFileLabel;
        private System.Windows.Forms.Button printBtn;
        private System.Windows.Forms.Button quitBtn;
        private System.Windows.Forms.Label tbErrorMessage;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
