namespace FWUUI
{
    partial class UIPageDump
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._btnFetch = new System.Windows.Forms.Button();
            this._btnPush = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this._lbSerialPort = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._chbImageFiles = new System.Windows.Forms.CheckBox();
            this._chbImageSettings = new System.Windows.Forms.CheckBox();
            this._chbImageLists = new System.Windows.Forms.CheckBox();
            this._progress = new Melvinor.UI.SmartProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this._lv = new UILines();
            this.SuspendLayout();
            // 
            // _btnFetch
            // 
            this._btnFetch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnFetch.Image = global::FWUUI.Properties.Resources.HSE_TB_Download_active;
            this._btnFetch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnFetch.Location = new System.Drawing.Point(418, 3);
            this._btnFetch.Name = "_btnFetch";
            this._btnFetch.Size = new System.Drawing.Size(253, 42);
            this._btnFetch.TabIndex = 0;
            this._btnFetch.Text = "Store dump from HS to PC";
            this._btnFetch.UseVisualStyleBackColor = true;
            this._btnFetch.Click += new System.EventHandler(this._btnFetch_Click);
            // 
            // _btnPush
            // 
            this._btnPush.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnPush.Image = global::FWUUI.Properties.Resources.HSE_TB_Upload_active;
            this._btnPush.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnPush.Location = new System.Drawing.Point(418, 51);
            this._btnPush.Name = "_btnPush";
            this._btnPush.Size = new System.Drawing.Size(253, 42);
            this._btnPush.TabIndex = 0;
            this._btnPush.Text = "Restore dump from PC to HS";
            this._btnPush.UseVisualStyleBackColor = true;
            this._btnPush.Click += new System.EventHandler(this._btnPush_Click);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label4.Location = new System.Drawing.Point(0, 366);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(173, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Note: Ctrl+C copies log to clipboard";
            // 
            // _lbSerialPort
            // 
            this._lbSerialPort.AutoEllipsis = true;
            this._lbSerialPort.Location = new System.Drawing.Point(95, 18);
            this._lbSerialPort.Name = "_lbSerialPort";
            this._lbSerialPort.Size = new System.Drawing.Size(118, 13);
            this._lbSerialPort.TabIndex = 16;
            this._lbSerialPort.Text = ":...";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Serial Port";
            // 
            // _chbImageFiles
            // 
            this._chbImageFiles.AutoSize = true;
            this._chbImageFiles.Checked = true;
            this._chbImageFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chbImageFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._chbImageFiles.Location = new System.Drawing.Point(186, 3);
            this._chbImageFiles.Name = "_chbImageFiles";
            this._chbImageFiles.Size = new System.Drawing.Size(95, 20);
            this._chbImageFiles.TabIndex = 18;
            this._chbImageFiles.Text = "File system";
            this._chbImageFiles.UseVisualStyleBackColor = true;
            this._chbImageFiles.CheckedChanged += new System.EventHandler(this._chbImageFiles_CheckedChanged);
            // 
            // _chbImageSettings
            // 
            this._chbImageSettings.AutoSize = true;
            this._chbImageSettings.Checked = true;
            this._chbImageSettings.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chbImageSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._chbImageSettings.Location = new System.Drawing.Point(186, 30);
            this._chbImageSettings.Name = "_chbImageSettings";
            this._chbImageSettings.Size = new System.Drawing.Size(105, 20);
            this._chbImageSettings.TabIndex = 17;
            this._chbImageSettings.Text = "User settings";
            this._chbImageSettings.UseVisualStyleBackColor = true;
            this._chbImageSettings.CheckedChanged += new System.EventHandler(this._chbImageSettings_CheckedChanged);
            // 
            // _chbImageLists
            // 
            this._chbImageLists.AutoSize = true;
            this._chbImageLists.Checked = true;
            this._chbImageLists.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chbImageLists.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._chbImageLists.Location = new System.Drawing.Point(186, 57);
            this._chbImageLists.Name = "_chbImageLists";
            this._chbImageLists.Size = new System.Drawing.Size(54, 20);
            this._chbImageLists.TabIndex = 19;
            this._chbImageLists.Text = "Lists";
            this._chbImageLists.UseVisualStyleBackColor = true;
            this._chbImageLists.CheckedChanged += new System.EventHandler(this._chbImageLists_CheckedChanged);
            // 
            // _progress
            // 
            this._progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._progress.IgnoreMarquee = false;
            this._progress.Location = new System.Drawing.Point(3, 109);
            this._progress.Name = "_progress";
            this._progress.Size = new System.Drawing.Size(671, 16);
            this._progress.TabIndex = 12;
            this._progress.Timeout = 5000;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(11, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(299, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Do not disconnect the device during this procedure";
            // 
            // _lv
            // 
            this._lv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lv.Location = new System.Drawing.Point(3, 131);
            this._lv.Name = "_lv";
            this._lv.Size = new System.Drawing.Size(671, 232);
            this._lv.TabIndex = 11;
            // 
            // UIPageDump
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label1);
            this.Controls.Add(this._chbImageFiles);
            this.Controls.Add(this._chbImageSettings);
            this.Controls.Add(this._chbImageLists);
            this.Controls.Add(this._lbSerialPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._progress);
            this.Controls.Add(this._lv);
            this.Controls.Add(this._btnPush);
            this.Controls.Add(this._btnFetch);
            this.Name = "UIPageDump";
            this.Size = new System.Drawing.Size(674, 379);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _btnFetch;
        private System.Windows.Forms.Button _btnPush;
        private System.Windows.Forms.Label label4;
        private Melvinor.UI.SmartProgressBar _progress;
        private UILines _lv;
        private System.Windows.Forms.Label _lbSerialPort;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox _chbImageFiles;
        private System.Windows.Forms.CheckBox _chbImageSettings;
        private System.Windows.Forms.CheckBox _chbImageLists;
        private System.Windows.Forms.Label label1;
    }
}
