namespace FWUUI
{
	partial class UIPagePort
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
			this._cbPort = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.DodgerBlue;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(230, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Manual Setup: choose or type the handset's port";
			// 
			// _cbPort
			// 
			this._cbPort.FormattingEnabled = true;
			this._cbPort.Location = new System.Drawing.Point(7, 18);
			this._cbPort.Name = "_cbPort";
			this._cbPort.Size = new System.Drawing.Size(165, 21);
			this._cbPort.TabIndex = 1;
			// 
			// UIPagePort
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this._cbPort);
			this.Controls.Add(this.label1);
			this.Name = "UIPagePort";
			this.Size = new System.Drawing.Size(482, 363);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox _cbPort;
	}
}
