/*
 * Loads the program's icon and images from resources embedded under the FWUUI.Properties prefix,
 * building a new object on every property read, so each caller owns and disposes what it gets.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace FWUUI.Properties
{
	/// <summary>
	/// The program's art, embedded from this folder (all blank placeholders).
	/// </summary>
	internal static class Resources
	{
		static Stream Open(string name)
		{
			return Assembly.GetExecutingAssembly().GetManifestResourceStream("FWUUI.Properties." + name);
		}

		internal static Icon Ico_MainApp
		{
			get { using (Stream s = Open("app.ico")) return new Icon(s); }
		}

		/// <summary>
		/// The image is copied into a new Bitmap because an image made by Image.FromStream needs
		/// its stream kept open, and this stream is closed on return.
		/// </summary>
		static Image OpenImage(string name)
		{
			using (Stream s = Open(name))
				return new Bitmap(Image.FromStream(s));
		}

		internal static Image Img_About
		{
			get { return OpenImage("about.png"); }
		}

		internal static Image HSE_TB_Download_active
		{
			get { return OpenImage("download.png"); }
		}

		internal static Image HSE_TB_Upload_active
		{
			get { return OpenImage("upload.png"); }
		}
	}
}
