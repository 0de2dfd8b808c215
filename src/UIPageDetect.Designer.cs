namespace FWUUI
{
	partial class UIPageDetect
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
			this.label1 = new System.Windows.Forms.Label();
			this._lbPorts = new System.Windows.Forms.ListBox();
			this._btnDetect = new System.Windows.Forms.Button();
			this._lbHint = new System.Windows.Forms.Label();
			this._btnManualPort = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.DodgerBlue;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(245, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Use: Autodetect / Manual Detect  / Manual Setup";
			// 
			// _lbPorts
			// 
			this._lbPorts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this._lbPorts.FormattingEnabled = true;
			this._lbPorts.IntegralHeight = false;
			this._lbPorts.Location = new System.Drawing.Point(7, 45);
			this._lbPorts.Name = "_lbPorts";
			this._lbPorts.Size = new System.Drawing.Size(472, 255);
			this._lbPorts.TabIndex = 5;
			this._lbPorts.SelectedIndexChanged += new System.EventHandler(this._lbPorts_SelectedIndexChanged);
			this._lbPorts.SelectedValueChanged += new System.EventHandler(this._lbPorts_SelectedValueChanged);
			// 
			// _btnDetect
			// 
			this._btnDetect.Location = new System.Drawing.Point(7, 16);
			this._btnDetect.Name = "_btnDetect";
			this._btnDetect.Size = new System.Drawing.Size(165, 23);
			this._btnDetect.TabIndex = 4;
			this._btnDetect.Text = "Detect Handset";
			this._btnDetect.UseVisualStyleBackColor = true;
			this._btnDetect.Click += new System.EventHandler(this._btnDetect_Click);
			// 
			// _lbHint
			// 
			this._lbHint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._lbHint.ForeColor = System.Drawing.Color.DodgerBlue;
			this._lbHint.Location = new System.Drawing.Point(4, 315);
			this._lbHint.Name = "_lbHint";
			this._lbHint.Size = new System.Drawing.Size(476, 37);
			this._lbHint.TabIndex = 7;
			this._lbHint.Text = "Note: Device must be connected via USB!\r\nIf you cannot find your handset but you're sure it's there, use [Manual Port Setup]";
			// 
			// _btnManualPort
			// 
			this._btnManualPort.Location = new System.Drawing.Point(178, 16);
			this._btnManualPort.Name = "_btnManualPort";
			this._btnManualPort.Size = new System.Drawing.Size(165, 23);
			this._btnManualPort.TabIndex = 4;
			this._btnManualPort.Text = "Manual Port Setup >>";
			this._btnManualPort.UseVisualStyleBackColor = true;
			this._btnManualPort.Click += new System.EventHandler(this._btnManual_Click);
			// 
			// UIPageDetect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this._lbHint);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._lbPorts);
			this.Controls.Add(this._btnManualPort);
			this.Controls.Add(this._btnDetect);
			this.Name = "UIPageDetect";
			this.Size = new System.Drawing.Size(482, 363);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox _lbPorts;
		private System.Windows.Forms.Button _btnDetect;
		private System.Windows.Forms.Label _lbHint;
		private System.Windows.Forms.Button _btnManualPort;
	}
}
