/*
 * Shows a borderless window drawn as a layered window with per-pixel alpha from an assigned 32-bit
 * ARGB bitmap. The constructor starts a 20 ms timer that fades the window in; a click starts a
 * matching fade-out and then closes the window with DialogResult OK. Each frame goes through
 * SetBitmap, which pushes the bitmap to the window and recentres it on its screen's working area.
 * _bitmap must be assigned through the Bitmap property before the first tick fires.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace FWUUI
{
    public partial class AboutForm : Form
    {
		Bitmap _bitmap;

		public AboutForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			Click += new EventHandler(AboutForm_Click);
			{
				Timer ti = new Timer();
				ti.Interval = 20;
				Stopwatch sw = Stopwatch.StartNew();
				ti.Tick += (sender, args) =>
				{
					// Opacity ramps with elapsed time and reaches 1 after about 167 ms (1 /
					// 0.006). For example, at 100 ms a = 0.6, so op = 153.
					float a = sw.ElapsedMilliseconds * 0.006f;
					if (a > 1)
						a = 1f;
					byte op = (byte)Math.Min(a * 255, 255);
					SetBitmap(_bitmap, op);
					if (a >= 1f)
						ti.Stop();
				};
				ti.Start();
			}
			Cursor = Cursors.Hand;
			ShowInTaskbar = false;
		}

		void AboutForm_Click(object sender, EventArgs e)
		{
			Timer ti = new Timer();
			ti.Interval = 20;
			Stopwatch sw = Stopwatch.StartNew();
			ti.Tick += (sender2, args) =>
			{
				float a = sw.ElapsedMilliseconds * 0.006f;
				if (a > 1)
					a = 1f;
				// This mirrors the fade-in. At 100 ms, op = 255 - 153 = 102, and the close runs
				// once it reaches 0.
				byte op = (byte)(255 - Math.Min(a * 255, 255));
				SetBitmap(_bitmap, op);
				if (a >= 1f)
				{
					ti.Stop();
					DialogResult = System.Windows.Forms.DialogResult.OK;
					Close();
				}
			};
			ti.Start();
		}

		public Bitmap Bitmap
		{
			set { _bitmap = value; }
		}

		public void SetBitmap(Bitmap bitmap)
		{
			SetBitmap(bitmap, 255);
		}

		public void SetBitmap(Bitmap bitmap, byte opacity)
		{
			// UpdateLayeredWindow with AC_SRC_ALPHA reads per-pixel alpha, so other pixel formats
			// are rejected.
			if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
				throw new ApplicationException("The bitmap must be 32ppp with alpha-channel.");
			IntPtr screenDc = Win32.GetDC(IntPtr.Zero);
			IntPtr memDc = Win32.CreateCompatibleDC(screenDc);
			IntPtr hBitmap = IntPtr.Zero;
			IntPtr oldBitmap = IntPtr.Zero;
			try
			{
				hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));  // grab a GDI handle from this GDI+ bitmap
				oldBitmap = Win32.SelectObject(memDc, hBitmap);
				Win32.Size size = new Win32.Size(bitmap.Width, bitmap.Height);
				Win32.Point pointSource = new Win32.Point(0, 0);
				Win32.Point topPos = new Win32.Point(Left, Top);
				Win32.BLENDFUNCTION blend = new Win32.BLENDFUNCTION();
				blend.BlendOp = Win32.AC_SRC_OVER;
				blend.BlendFlags = 0;
				// The constant alpha scales the whole image on top of its per-pixel alpha; that is
				// what drives the fade.
				blend.SourceConstantAlpha = opacity;
				blend.AlphaFormat = Win32.AC_SRC_ALPHA;

				Win32.UpdateLayeredWindow(Handle, screenDc, ref topPos, ref size, memDc, ref pointSource, 0, ref blend, Win32.ULW_ALPHA);
			}
			finally
			{
				// The old bitmap is reselected before the GDI bitmap is deleted, so the handle is
				// never deleted while selected.
				Win32.ReleaseDC(IntPtr.Zero, screenDc);
				if (hBitmap != IntPtr.Zero)
				{
					Win32.SelectObject(memDc, oldBitmap);
					Win32.DeleteObject(hBitmap);
				}
				Win32.DeleteDC(memDc);
				// Because this is in finally, size and centring are reapplied on every frame, even
				// if drawing threw.
				Width = bitmap.Size.Width;
				Height = bitmap.Size.Height;
				Rectangle monitor = Screen.GetWorkingArea(this);
				int x = monitor.Left + monitor.Width / 2 - Width / 2;
				int y = monitor.Top + monitor.Height / 2 - Height / 2;
				Location = new Point(x, y);
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// 0x80000 is WS_EX_LAYERED. Without it, UpdateLayeredWindow has no effect on this
				// window.
				cp.ExStyle |= 0x80000;
				return cp;
			}
		}
	}
}
