namespace FWUUI
{
  partial class MainForm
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

    private void InitializeComponent()
    {
      this._panel = new System.Windows.Forms.Panel();
      this._btnPrev = new System.Windows.Forms.Button();
      this._btnNext = new System.Windows.Forms.Button();
      this._statusStrip = new System.Windows.Forms.StatusStrip();
      this._btnAbout = new System.Windows.Forms.Button();
      this._pnContent = new System.Windows.Forms.Panel();
      this._pnMaster.SuspendLayout();
      this._pnContent.SuspendLayout();
      this.SuspendLayout();
      // 
      // _pnTopGlow
      // 
      this._pnTopGlow.Size = new System.Drawing.Size(632, 10);
      // 
      // _pnMaster
      // 
      this._pnMaster.Controls.Add(this._pnContent);
      this._pnMaster.Size = new System.Drawing.Size(632, 403);
      // 
      // _panel
      // 
      this._panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this._panel.Location = new System.Drawing.Point(12, 12);
      this._panel.Name = "_panel";
      this._panel.Size = new System.Drawing.Size(584, 325);
      this._panel.TabIndex = 0;
      // 
      // _btnPrev
      // 
      this._btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._btnPrev.Location = new System.Drawing.Point(406, 353);
      this._btnPrev.Name = "_btnPrev";
      this._btnPrev.Size = new System.Drawing.Size(92, 23);
      this._btnPrev.TabIndex = 1;
      this._btnPrev.Text = "<< Prev";
      this._btnPrev.UseVisualStyleBackColor = true;
      this._btnPrev.Click += new System.EventHandler(this._btnPrev_Click);
      // 
      // _btnNext
      // 
      this._btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._btnNext.Location = new System.Drawing.Point(504, 353);
      this._btnNext.Name = "_btnNext";
      this._btnNext.Size = new System.Drawing.Size(92, 23);
      this._btnNext.TabIndex = 2;
      this._btnNext.Text = "Next >>";
      this._btnNext.UseVisualStyleBackColor = true;
      this._btnNext.Click += new System.EventHandler(this._btnNext_Click);
      // 
      // _statusStrip
      // 
      this._statusStrip.Location = new System.Drawing.Point(0, 430);
      this._statusStrip.Name = "_statusStrip";
      this._statusStrip.Size = new System.Drawing.Size(632, 22);
      this._statusStrip.TabIndex = 3;
      this._statusStrip.Text = "statusStrip1";
      this._statusStrip.Visible = false;
      // 
      // _btnAbout
      // 
      this._btnAbout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this._btnAbout.Location = new System.Drawing.Point(12, 353);
      this._btnAbout.Name = "_btnAbout";
      this._btnAbout.Size = new System.Drawing.Size(92, 23);
      this._btnAbout.TabIndex = 4;
      this._btnAbout.Text = "About...";
      this._btnAbout.UseVisualStyleBackColor = true;
      this._btnAbout.Click += new System.EventHandler(this._btnAbout_Click);
      // 
      // _pnContent
      // 
      this._pnContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this._pnContent.BackColor = System.Drawing.Color.White;
      this._pnContent.Controls.Add(this._btnAbout);
      this._pnContent.Controls.Add(this._btnNext);
      this._pnContent.Controls.Add(this._btnPrev);
      this._pnContent.Controls.Add(this._panel);
      this._pnContent.Location = new System.Drawing.Point(12, 6);
      this._pnContent.Name = "_pnContent";
      this._pnContent.Size = new System.Drawing.Size(608, 391);
      this._pnContent.TabIndex = 5;
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(632, 477);
      this.Controls.Add(this._statusStrip);
      this.MaximizeBox = false;
      this.MinimumSize = new System.Drawing.Size(640, 511);
      this.Name = "MainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Tag = "FirmwareUpdate UI";
      this.Text = "{FirmwareUpdate UI}";
      this.Controls.SetChildIndex(this._statusStrip, 0);
      this.Controls.SetChildIndex(this._pnTopGlow, 0);
      this.Controls.SetChildIndex(this._pnMaster, 0);
      this._pnMaster.ResumeLayout(false);
      this._pnContent.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Panel _panel;
    private System.Windows.Forms.Button _btnPrev;
    private System.Windows.Forms.Button _btnNext;
    private System.Windows.Forms.StatusStrip _statusStrip;
    private System.Windows.Forms.Button _btnAbout;
    private System.Windows.Forms.Panel _pnContent;
  }
}
