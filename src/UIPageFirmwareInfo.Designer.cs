namespace FWUUI
{
    partial class UIPageFirmwareInfo
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this._path = new System.Windows.Forms.TextBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this._lv = new UILines();
            this.label2 = new System.Windows.Forms.Label();
            this.btnUpdateInfo = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.btnLoadFromUrl = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(386, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "4.) Find file with your firmware. It can be gzipped (downloaded from url) o" +
    "r raw bin";
            // 
            // _path
            // 
            this._path.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._path.Location = new System.Drawing.Point( 6, 16 );
            this._path.Name = "_path";
            this._path.Size = new System.Drawing.Size( 517, 20 );
            this._path.TabIndex = 8;
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnOpen.Location = new System.Drawing.Point( 529, 16 );
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size( 25, 23 );
            this.btnOpen.TabIndex = 9;
            this.btnOpen.Text = "...";
            this.toolTip1.SetToolTip( this.btnOpen, "Load from file..." );
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler( this.btn_Open );
            // 
            // _lv
            // 
            this._lv.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._lv.Location = new System.Drawing.Point( 6, 74 );
            this._lv.Name = "_lv";
            this._lv.Size = new System.Drawing.Size( 575, 302 );
            this._lv.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Enabled = false;
            this.label2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label2.Location = new System.Drawing.Point( 3, 39 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 162, 13 );
            this.label2.TabIndex = 11;
            this.label2.Text = "(last chosen path is remembered)";
            this.label2.Visible = false;
            // 
            // btnUpdateInfo
            // 
            this.btnUpdateInfo.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnUpdateInfo.Font = new System.Drawing.Font( "Webdings", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 2 );
            this.btnUpdateInfo.Location = new System.Drawing.Point( 555, 16 );
            this.btnUpdateInfo.Name = "btnUpdateInfo";
            this.btnUpdateInfo.Size = new System.Drawing.Size( 29, 23 );
            this.btnUpdateInfo.TabIndex = 12;
            this.btnUpdateInfo.Text = "q";
            this.toolTip1.SetToolTip( this.btnUpdateInfo, "Reaload!" );
            this.btnUpdateInfo.UseVisualStyleBackColor = true;
            this.btnUpdateInfo.Click += new System.EventHandler( this.btn_Reload );
            // 
            // label4
            // 
            this.label4.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label4.Location = new System.Drawing.Point( 3, 379 );
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size( 173, 13 );
            this.label4.TabIndex = 13;
            this.label4.Text = "Note: Ctrl+C copies log to clipboard";
            // 
            // btnLoadFromUrl
            // 
            this.btnLoadFromUrl.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnLoadFromUrl.Location = new System.Drawing.Point( 388, 45 );
            this.btnLoadFromUrl.Name = "btnLoadFromUrl";
            this.btnLoadFromUrl.Size = new System.Drawing.Size( 196, 23 );
            this.btnLoadFromUrl.TabIndex = 12;
            this.btnLoadFromUrl.Text = "Autoload from internet...";
            this.toolTip1.SetToolTip( this.btnLoadFromUrl, "Loads from URL provided by device" );
            this.btnLoadFromUrl.UseVisualStyleBackColor = true;
            this.btnLoadFromUrl.Click += new System.EventHandler( this.btn_Autoload );
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.ReshowDelay = 100;
            // 
            // UIPageFirmwareInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add( this.label4 );
            this.Controls.Add( this.btnLoadFromUrl );
            this.Controls.Add( this.btnUpdateInfo );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this._lv );
            this.Controls.Add( this.btnOpen );
            this.Controls.Add( this._path );
            this.Controls.Add( this.label1 );
            this.Name = "UIPageFirmwareInfo";
            this.Size = new System.Drawing.Size( 584, 392 );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _path;
        private System.Windows.Forms.Button btnOpen;
        private UILines _lv;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnUpdateInfo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnLoadFromUrl;
        private System.Windows.Forms.ToolTip toolTip1;


    }
}
