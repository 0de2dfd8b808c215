/*
 * Loads a firmware update file and reports what it contains, either from a file the user picks or
 * by downloading it from a URL that the connected device reports over its serial port. Every path
 * ends in ReloadFirmware, which calls LoadFirmware to read the file named in _path (unpacking gzip
 * if needed), passes the bytes to Firmware.Analize and prints the results to the _lv log. The
 * results stay in fw and _info for the properties to expose. Autoload runs DownloadFirmware off
 * the UI thread; that method sets _path through Invoke, so the reload that follows reads the
 * downloaded file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melvinor.Devices;
using Melvinor.IO;

using System.IO;
using Melvinor.Utils;

using System.IO.Compression;
using System.Threading;
using System.Net;

namespace FWUUI
{
	public partial class UIPageFirmwareInfo : UserControl, IUIPage
	{
		/// <summary>
		/// Set by the constructor, so it holds the most recently constructed page.
		/// </summary>
		private static UIPageFirmwareInfo _instance;
		public static UIPageFirmwareInfo Instance { get { return _instance; } }

		/// <summary>
		/// pInfo prints normal black lines and pError prints red bold lines into the same log.
		/// </summary>
		private UILines.Printer pInfo;
		private UILines.Printer pError;

		/// <summary>
		/// Must be set before autoload, because DownloadFirmware reads its PortName; if it is null,
		/// the exception is caught and printed as an error.
		/// </summary>
		private UIPagePort _portSource;
		public UIPagePort PortSource { set { _portSource = value; } }

		/// <summary>
		/// Null until a load succeeds; ReloadFirmware resets it to null before each load.
		/// </summary>
		private byte[] fw;

		public UIPageFirmwareInfo()
		{
			InitializeComponent();

			_instance = this;

			pInfo = _lv.GetPrinter(Color.Black);
			pError = _lv.GetPrinter(Color.Red, FontStyle.Bold);
		}


		/// <summary>
		/// Checks for the gzip magic bytes 0x1f 0x8B at the start of the file. A file shorter than
		/// two bytes makes ReadByte throw, and the caller's catch reports it.
		/// </summary>
		private static bool IsGZip( string fn )
		{
            using ( FileStream ts = File.Open( fn, FileMode.Open, FileAccess.Read, FileShare.Read ) )
            {
                BinaryReader tr = new BinaryReader( ts );
                if ( tr.ReadByte() != 0x1f )
                    return false;
                if ( tr.ReadByte() != 0x8B )
                    return false;
            }
        
            return true;
		}

		/// <summary>
		/// Non-gzip files are read whole. Gzip files are decompressed in 1 KB reads into memory;
		/// ToArray still returns the contents after the MemoryStream is closed.
		/// </summary>
		private void LoadFirmware()
		{
			string fn = _path.Text;
		
			bool gzip = IsGZip( fn );

            if ( !gzip )
            {
                fw = File.ReadAllBytes( fn );
                return;
            }

		    byte[] buff = new byte[ 1024 ];

            MemoryStream ms = new MemoryStream();
            using ( Stream ss = new GZipStream( new FileStream( fn, FileMode.Open, FileAccess.Read ), CompressionMode.Decompress ) )
		    while ( true )
		    {
                int rb = ss.Read( buff, 0, buff.Length );
                if ( rb <= 0 )
                    break;

		        ms.Write( buff, 0, rb );
		    }

		    ms.Close();

		    fw = ms.ToArray();
		}

		public byte[] FirmwareBinary
		{
			get
			{
				return fw;
			}
		}

		public string FirmwarePath
		{
			get
			{
				return _path.Text;
			}
		}

		/// <summary>
		/// Summary of the last analysed file. The fields are cleared at the start of every reload,
		/// so a failed load leaves IsValid false.
		/// </summary>
		public class FirmwareInfoClass
		{
			public string Target = "";
			public string Version = "";
            public bool IsValid = false;

			public override string ToString()
			{
				return Target + ", " + Version;
			}
		}
		FirmwareInfoClass _info = new FirmwareInfoClass();

		public FirmwareInfoClass FirmwareInfo
		{
			get
			{
				return _info;
			}
		}

		/// <summary>
		/// Read by AboutToLeave to warn before the user leaves during a download.
		/// </summary>
		bool downloading = false;

		/// <summary>
		/// Runs DownloadFirmware on a pool thread through BeginInvoke and disables the page. It
		/// then pumps messages every 10 ms until the delegate signals done. The reload passes false
		/// so the download log stays visible; it runs even when the download failed and loads
		/// whatever _path holds.
		/// </summary>
		private void btn_Autoload( object sender, EventArgs ea )
		{
			UI.Clear( _lv );

			downloading = true;

			ManualResetEvent done = new ManualResetEvent( false );
			MethodInvoker @do = delegate () { DownloadFirmware(); done.Set(); };
			@do.BeginInvoke( null, null );
			
			Enabled = false;
			while ( !done.WaitOne( 10 ) )
				Application.DoEvents();
			Enabled = true;

			pInfo.Print( "Downloaded!" );

			downloading = false;
			
			ReloadFirmware( false );
		}

		/// <summary>
		/// The serial driver is disposed after it reads the URL and product name, so the port is
		/// released before any network traffic starts.
		/// </summary>
		private void DownloadFirmware()
		{
			try
			{
				string url = string.Empty;
				string product = string.Empty;
				using ( HandsetDriver d = new HandsetDriver( new SerialPortLinkProvider( _portSource.PortName, false ) ) )
				{
					Handset h = new Handset( d );

					url = h.Caps.FirmwareUrl.ToString();
					pInfo.Print( "URL: '{0}'", url );
					
					product = h.Caps.ProductName.ToString();
					pInfo.Print( "Product: '{0}'", product );
				}

				if ( string.IsNullOrEmpty( url ) )
				{
					pError.Print( "URL cannot be empty!" );
					return;
				}

                string fnFirmware = Path.Combine( Path.GetTempPath(), "gigaset/firmware/" + product + "/" + Path.GetFileName( url ) );
                fnFirmware = fnFirmware.Replace( '/', '\\' );

                // Rejects any product or file name that would resolve outside the cache root, for
                // example one containing "..". The trailing separator keeps a sibling folder whose
                // name starts the same way from passing the check.
                string cacheRoot = Path.GetFullPath( Path.Combine( Path.GetTempPath(), "gigaset\\firmware" ) ).TrimEnd( Path.DirectorySeparatorChar ) + Path.DirectorySeparatorChar;
                if ( !Path.GetFullPath( fnFirmware ).StartsWith( cacheRoot, StringComparison.OrdinalIgnoreCase ) )
                {
                    pError.Print( "Invalid product name or URL: '{0}', '{1}'", product, url );
                    return;
                }

                pInfo.Print( "Download to: '{0}'", fnFirmware );

                Directory.CreateDirectory( Path.GetDirectoryName( fnFirmware ) );

                byte[] cachedData = File.Exists( fnFirmware ) ? File.ReadAllBytes( fnFirmware ) : null;

                WebRequest req = WebRequest.Create( url );
                using ( WebResponse resp = req.GetResponse() )
                {
                    int len = ( int )resp.ContentLength;

                    Stream ss = resp.GetResponseStream();
                    BinaryReader br = new BinaryReader( ss );

                    // The cache counts as current only when its length equals ContentLength and
                    // its first chunk matches the first 1024 downloaded bytes. Example: the server
                    // reports 500000, the cached file has 500000 bytes and the first 1024 bytes
                    // are equal, so no download happens. An unknown length (-1) never matches, so
                    // the file is downloaded again.
                    byte[] buff = br.ReadBytes( 1024 );

                    bool matched = cachedData != null && cachedData.Length == len && cachedData.Length >= buff.Length;
                    if ( matched )
                    {
                        for ( int i = 0; i < buff.Length; i++ )
                        {
                            if ( cachedData[ i ] != buff[ i ] )
                            {
                                matched = false;
                                break;
                            }
                        }
                    }

                    if ( matched )
                    {
                        pInfo.Print( "Found in cache, no live download performed!" );
                    }
                    else
                    {
                        // The first chunk has already been read and is written before the loop.
                        // The progress line is refreshed on every eighth read and once more at the
                        // end.
                        using ( FileStream fs = File.Create( fnFirmware ) )
                        {
                            fs.Write( buff, 0, buff.Length );

                            pInfo.Print( "{0}/{1}", fs.Length, len );
                            for ( int i = 0; ; i++ )
                            {
                                if ( i % 8 == 0 )
                                    pInfo.PrintLast( "{0}/{1}", fs.Length, len );

                                int rb = br.Read( buff, 0, buff.Length );
                                if ( rb <= 0 )
                                    break;

                                fs.Write( buff, 0, rb );
                            }
                            pInfo.PrintLast( "{0}/{1}", fs.Length, len );
                        }
                    }
                }

                // Runs through Invoke because this method is on a pool thread. On any earlier
                // return or exception, _path is left unchanged.
                MethodInvoker invokeSetPath = delegate { _path.Text = fnFirmware; };
                Invoke( invokeSetPath );
			}
			catch ( Exception e )
			{
				// Catching here also ensures the delegate still calls done.Set, so btn_Autoload
				// stops waiting.
				pError.Print( "Exception: {0}", e.Message );
			}
		}

		private void btn_Open( object sender, EventArgs e )
		{
			OpenFileDialog ofd = new OpenFileDialog();

			ofd.DefaultExt = "upd";
			ofd.Filter = "Firmware Update-Binary-File (*.upd)|*.upd|RAW Firmware Binary (*.bin)|*.bin|All files (*.*)|*.*||";
			ofd.Title = "Point Update Binary File";

            // GetDirectoryName throws on an invalid path; if it does, the dialog opens at its
            // default folder.
            try { ofd.InitialDirectory = Path.GetDirectoryName( _path.Text ); }
			catch {}

			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;

			if ( ofd.ShowDialog( this ) == DialogResult.OK )
			{
				_path.Text = ofd.FileName;
				ReloadFirmware( true );
			}
		}

		private void btn_Reload( object sender, EventArgs ae )
		{
			ReloadFirmware( true );
		}

		/// <summary>
		/// fw and _info are cleared first, so an exception in loading or analysis leaves them empty
		/// and invalid. The finally block re-enables the page either way.
		/// </summary>
		private void ReloadFirmware( bool clearLog )
		{
			if ( clearLog )
				UI.Clear( _lv );
				
			Enabled = false;
			Cursor = Cursors.WaitCursor;
			
			try
			{
				_info.Target = "";
				_info.Version = "";
                _info.IsValid = false;

				fw = null;
				
				LoadFirmware();
				
				Firmware.UpdateBinary ub = Firmware.Analize( fw );

				_info.Target = ub.Target;
				_info.Version = ub.Version;
                _info.IsValid = ub.CRC.IsValid;
				
				pInfo.Print( "Target: {0}", ub.Target );
				
				Firmware.UpdateBinary.DataPacket dp1 = ub.GetPacket( Firmware.PartitionIdentification.Firmware );
				pInfo.Print( "Firmware: {0}", dp1 != null ? dp1.Version : "<null>" );
				
				// The CRC and header CRC lines are printed in red when invalid.
				UILines.Printer prCrc = ub.CRC.IsValid ? pInfo : pError;
				prCrc.Print( "CRC: {0} ({1})", ub.CRC, ub.CRC.IsValid ? "OK" : "BAD" );
				UILines.Printer prHeaderCrc = ub.HeaderData.CRC.IsValid ? pInfo : pError;
				prHeaderCrc.Print( "Header CRC: {0} ({1})", ub.HeaderData.CRC, ub.HeaderData.CRC.IsValid ? "OK" : "BAD" );
				
				if ( ub.HeaderData.Entries != null )
					foreach ( Firmware.UpdateBinary.Header.IEntryViewer o in ub.HeaderData.Entries )
						pInfo.Print( "Header Entry: {0}", o );
				
				if ( ub.DataPackets != null )
					foreach ( Firmware.UpdateBinary.DataPacket dp in ub.DataPackets )
						pInfo.Print( "DataPacket : {0}", dp );
			}
			catch ( Exception e )
			{
				pError.Print( "Exception: {0}", e.Message );
			}
			finally
			{
				Enabled = true;
				Cursor = Cursors.Arrow;
				_lv.Refresh();
			}
		}

		#region IUIPage Members

		/// <summary>
		/// Only forward moves (dir &gt; 0) are checked. An empty path is checked first, so the
		/// download warning appears only when a path is already set. Moving backward is always
		/// allowed.
		/// </summary>
		public bool AboutToLeave( int dir )
		{
			if ( dir > 0 )
			{
				if ( string.IsNullOrEmpty( _path.Text ) )
				{
					DialogResult dr = MessageBox.Show( 
						"There is no firmware chosen; are you sure you want to leave this page?", 
						"Warning", 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question );

					return dr == DialogResult.Yes;
				}
				else
				if ( downloading )
				{
					DialogResult dr = MessageBox.Show( 
						"There is download in progress; are you sure you want to leave this page?", 
						"Warning", 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question );

					return dr == DialogResult.Yes;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Opens the file dialog straight away when no firmware has been chosen yet.
		/// </summary>
		public void JustEntered()
		{
			if ( string.IsNullOrEmpty( _path.Text ) )
				btn_Open( this, new EventArgs() );
		}

		public void CopyToClipboard()
		{
			_lv.CopyToClipboard();
		}

		object _next;
		public object NextPage { get { return _next; } set { _next = value; } }
		#endregion
	}
}
