namespace FWUUI
{
  partial class UILines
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
      this.components = new System.ComponentModel.Container();
      this._lv = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this._menu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this._miCopy = new System.Windows.Forms.ToolStripMenuItem();
      this._menu.SuspendLayout();
      this.SuspendLayout();
      // 
      // _lv
      // 
      this._lv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
      this._lv.ContextMenuStrip = this._menu;
      this._lv.Dock = System.Windows.Forms.DockStyle.Fill;
      this._lv.FullRowSelect = true;
      this._lv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._lv.Location = new System.Drawing.Point(0, 0);
      this._lv.Name = "_lv";
      this._lv.Size = new System.Drawing.Size(453, 313);
      this._lv.TabIndex = 0;
      this._lv.UseCompatibleStateImageBehavior = false;
      this._lv.View = System.Windows.Forms.View.Details;
      this._lv.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.UILines_KeyPress);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Width = 448;
      // 
      // _menu
      // 
      this._menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._miCopy});
      this._menu.Name = "_menu";
      this._menu.ShowImageMargin = false;
      this._menu.Size = new System.Drawing.Size(190, 26);
      // 
      // _miCopy
      // 
      this._miCopy.Name = "_miCopy";
      this._miCopy.Size = new System.Drawing.Size(189, 22);
      this._miCopy.Text = "Copy to Clipboard [Ctrl+C]";
      this._miCopy.Click += new System.EventHandler(this._miCopy_Click);
      // 
      // UILines
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._lv);
      this.Name = "UILines";
      this.Size = new System.Drawing.Size(453, 313);
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.UILines_KeyPress);
      this.SizeChanged += new System.EventHandler(this.UILines_SizeChanged);
      this._menu.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.ListView _lv;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ContextMenuStrip _menu;
    private System.Windows.Forms.ToolStripMenuItem _miCopy;
  }
}
