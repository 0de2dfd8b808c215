using System.ComponentModel;
using System.Windows.Forms;

namespace FWUUI
{
    partial class UIPageNVM
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnFetch = new System.Windows.Forms.Button();
            this._btnPush = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this._progress = new Melvinor.UI.SmartProgressBar();
            this._lbSerialPort = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._lv = new FWUUI.UILines();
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
            this._btnFetch.Text = "Store NVM from HS to PC";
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
            this._btnPush.Text = "Restore NVM from PC to HS";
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
            // _progress
            // 
            this._progress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._progress.IgnoreMarquee = false;
            this._progress.Location = new System.Drawing.Point(3, 109);
            this._progress.Name = "_progress";
            this._progress.Size = new System.Drawing.Size(671, 16);
            this._progress.TabIndex = 12;
            this._progress.Timeout = 5000;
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
            // UIPageNVM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._lbSerialPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._progress);
            this.Controls.Add(this._lv);
            this.Controls.Add(this._btnPush);
            this.Controls.Add(this._btnFetch);
            this.Name = "UIPageNVM";
            this.Size = new System.Drawing.Size(674, 379);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private UILines _lv;
        private Label _lbSerialPort;
        private Label label2;
        private Melvinor.UI.SmartProgressBar _progress;
        private Label label4;
        private Button _btnFetch;
        private Button _btnPush;
    }
}
