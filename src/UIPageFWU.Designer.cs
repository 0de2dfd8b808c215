namespace FWUUI {
    partial class UIPageFWU {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._btnQUC = new System.Windows.Forms.Button();
            this._btnFWU = new System.Windows.Forms.Button();
            this._percent = new System.Windows.Forms.Label();
            this._progress = new Melvinor.UI.SmartProgressBar();
            this._lv = new FWUUI.UILines();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._lbSerialPort = new System.Windows.Forms.Label();
            this._lbFWPath = new System.Windows.Forms.Label();
            this._lbFWInfo = new System.Windows.Forms.Label();
            this._map = new Melvinor.UI.AccuProgressBar();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _btnQUC
            // 
            this._btnQUC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnQUC.Location = new System.Drawing.Point(388, 12);
            this._btnQUC.Name = "_btnQUC";
            this._btnQUC.Size = new System.Drawing.Size(194, 23);
            this._btnQUC.TabIndex = 0;
            this._btnQUC.Text = "Quick Update Check";
            this._btnQUC.UseVisualStyleBackColor = true;
            this._btnQUC.Click += new System.EventHandler(this._btnQUC_Click);
            // 
            // _btnFWU
            // 
            this._btnFWU.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnFWU.Location = new System.Drawing.Point(388, 41);
            this._btnFWU.Name = "_btnFWU";
            this._btnFWU.Size = new System.Drawing.Size(194, 23);
            this._btnFWU.TabIndex = 1;
            this._btnFWU.Text = "Firmware Update";
            this._btnFWU.UseVisualStyleBackColor = true;
            this._btnFWU.Click += new System.EventHandler(this._btnFWU_Click);
            // 
            // _percent
            // 
            this._percent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._percent.AutoSize = true;
            this._percent.Location = new System.Drawing.Point(546, 74);
            this._percent.Name = "_percent";
            this._percent.Size = new System.Drawing.Size(33, 13);
            this._percent.TabIndex = 4;
            this._percent.Text = "100%";
            // 
            // _progress
            // 
            this._progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._progress.Location = new System.Drawing.Point(6, 74);
            this._progress.Name = "_progress";
            this._progress.Size = new System.Drawing.Size(534, 16);
            this._progress.TabIndex = 3;
            this._progress.Timeout = 5000;
            // 
            // _lv
            // 
            this._lv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lv.Location = new System.Drawing.Point(6, 114);
            this._lv.Name = "_lv";
            this._lv.Size = new System.Drawing.Size(579, 210);
            this._lv.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Serial Port";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "FW Path";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "File FW Info";
            // 
            // _lbSerialPort
            // 
            this._lbSerialPort.AutoEllipsis = true;
            this._lbSerialPort.Location = new System.Drawing.Point(90, 12);
            this._lbSerialPort.Name = "_lbSerialPort";
            this._lbSerialPort.Size = new System.Drawing.Size(292, 16);
            this._lbSerialPort.TabIndex = 8;
            this._lbSerialPort.Text = ":...";
            // 
            // _lbFWPath
            // 
            this._lbFWPath.AutoEllipsis = true;
            this._lbFWPath.Location = new System.Drawing.Point(90, 28);
            this._lbFWPath.Name = "_lbFWPath";
            this._lbFWPath.Size = new System.Drawing.Size(292, 16);
            this._lbFWPath.TabIndex = 8;
            this._lbFWPath.Text = ":...";
            // 
            // _lbFWInfo
            // 
            this._lbFWInfo.AutoEllipsis = true;
            this._lbFWInfo.Location = new System.Drawing.Point(90, 46);
            this._lbFWInfo.Name = "_lbFWInfo";
            this._lbFWInfo.Size = new System.Drawing.Size(292, 16);
            this._lbFWInfo.TabIndex = 8;
            this._lbFWInfo.Text = ":...";
            // 
            // _map
            // 
            this._map.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._map.BackColor = System.Drawing.Color.LightCyan;
            this._map.ForeColor = System.Drawing.Color.DodgerBlue;
            this._map.Location = new System.Drawing.Point(6, 96);
            this._map.Name = "_map";
            this._map.Size = new System.Drawing.Size(534, 10);
            this._map.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label4.Location = new System.Drawing.Point(3, 327);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(173, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Note: Ctrl+C copies log to clipboard";
            // 
            // UIPageFWU
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label4);
            this.Controls.Add(this._map);
            this.Controls.Add(this._lbFWInfo);
            this.Controls.Add(this._lbFWPath);
            this.Controls.Add(this._lbSerialPort);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._percent);
            this.Controls.Add(this._progress);
            this.Controls.Add(this._lv);
            this.Controls.Add(this._btnFWU);
            this.Controls.Add(this._btnQUC);
            this.Name = "UIPageFWU";
            this.Size = new System.Drawing.Size(588, 340);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _btnQUC;
        private System.Windows.Forms.Button _btnFWU;
        private UILines _lv;
        private Melvinor.UI.SmartProgressBar _progress;
        private System.Windows.Forms.Label _percent;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label _lbSerialPort;
        private System.Windows.Forms.Label _lbFWPath;
        private System.Windows.Forms.Label _lbFWInfo;
        private Melvinor.UI.AccuProgressBar _map;
        private System.Windows.Forms.Label label4;
    }
}
