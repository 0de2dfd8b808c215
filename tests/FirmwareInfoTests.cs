/*
 * Checks the firmware-info page end to end. Each test sets the path box and invokes the private
 * reload handler through Ui, then reads the page's log lines, FirmwareInfo and FirmwareBinary.
 * Images come from sample.upd in a fresh handsets copy or from Images.Build. The autoload test
 * also serves sample.upd from a local HTTP listener and reaches it through a port page and that
 * port's port.ini.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FWUUI.Tests
{
	public class FirmwareInfoTests
	{
		/// <summary>
		/// Types the path, clicks Reload and returns the whole log. The assertions on fixed line
		/// indexes rely on each reload starting a fresh log, because an earlier load's lines would
		/// otherwise sit at those indexes.
		/// </summary>
		static string Load(UIPageFirmwareInfo page, string path)
		{
			Ui.Get<TextBox>(page, "_path").Text = path;
			Ui.Call(page, "btn_Reload", page, EventArgs.Empty);
			return Ui.Log(page);
		}

		[Fact]
		public void OpeningTheSampleImageShowsItsTargetVersionCrcsAndParts()
		{
			string handsets = Ui.NewHandsets();
			var page = Ui.Show(new UIPageFirmwareInfo());
			string log = Load(page, Path.Combine(handsets, "sample.upd"));
			Assert.Equal("StandIn-1, 0123.46", page.FirmwareInfo.ToString());
			Assert.True(page.FirmwareInfo.IsValid);
			Assert.Contains("Target: StandIn-1\nFirmware: 0123.46\nCRC: 0x", log);
			Assert.Contains(" (OK)\nHeader CRC: 0x", log);
			Assert.Contains("Header Entry: Product = StandIn-1\nHeader Entry: Date = 2026-12-01\n", log);
			// sample.upd holds two packets, so the log lists both with their own versions and
			// sizes, while Build images hold a single 3000-byte packet.
			Assert.Contains("DataPacket : Firmware 0123.46 (5000 bytes)\nDataPacket : Data 0005.01 (300 bytes)", log);
			// FirmwareBinary must be the file's bytes unchanged.
			Assert.Equal(File.ReadAllBytes(Path.Combine(handsets, "sample.upd")), page.FirmwareBinary);
		}

		[Fact]
		public void ImageRulesGzipCrcsMissingFirmwareAndNoImage()
		{
			string dir = Ui.NewHandsets();
			var page = Ui.Show(new UIPageFirmwareInfo());

			string gz = Path.Combine(dir, "image.upd.gz");
			// Build is deterministic, so the bytes compressed here equal the Build() used in the
			// comparison, and FirmwareBinary must hold the decompressed image.
			using (var s = new GZipStream(File.Create(gz), CompressionMode.Compress))
				s.Write(Images.Build(), 0, Images.Build().Length);
			Load(page, gz);
			Assert.Equal("StandIn-1, 0123.46", page.FirmwareInfo.ToString());
			Assert.Equal(Images.Build(), page.FirmwareBinary);

			// One line precedes Target, so index 3 is the image CRC line and index 4 the header
			// CRC line. A bad header CRC is reported, yet IsValid stays true, unlike the bad image
			// CRC checked next.
			string log = Load(page, Images.Save(dir, "header.upd", Images.Build(badHeaderCrc: true)));
			Assert.Contains(" (OK)\nHeader CRC: ", log);
			Assert.EndsWith(" (BAD)", log.Split('\n')[4]);
			Assert.True(page.FirmwareInfo.IsValid);

			log = Load(page, Images.Save(dir, "image.upd", Images.Build(badImageCrc: true)));
			Assert.EndsWith(" (BAD)", log.Split('\n')[3]);
			Assert.False(page.FirmwareInfo.IsValid);

			// With packet type 2 instead of 1 the image has no firmware packet, and the firmware
			// prints as <null>.
			log = Load(page, Images.Save(dir, "nofw.upd", Images.Build(firmwarePacket: false)));
			Assert.Contains("Firmware: <null>", log);

			// Six bytes that do not start like an image must fail to parse. The error goes to the
			// log and FirmwareInfo is reset, so Version no longer shows the previous image's.
			log = Load(page, Images.Save(dir, "text.upd", new byte[] { 0x50, 0x4B, 3, 4, 0, 0 }));
			Assert.Contains("Exception: Not a firmware update image.", log);
			Assert.Equal("", page.FirmwareInfo.Version);
		}

		[Fact]
		public void AutoloadDownloadsTheHandsetsImageOnceAndThenUsesTheCache()
		{
			string handsets = Ui.NewHandsets();
			// Deleting the download cache forces the first autoload to fetch over HTTP instead of
			// finding a file left by an earlier run.
			string cache = Path.Combine(Path.GetTempPath(), "gigaset");
			if (Directory.Exists(cache))
				Directory.Delete(cache, true);
			byte[] sample = File.ReadAllBytes(Path.Combine(handsets, "sample.upd"));
			var server = new HttpListener();
			// Random.Next excludes its upper bound, so the port is in 20000..39999, which lowers
			// the chance of clashing with another listener.
			int port = new Random().Next(20000, 40000);
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			// Serves sample.upd for every request whatever its path. GetContext throws once Stop
			// is called, and the catch lets the loop see IsListening false and end.
			new Thread(() =>
			{
				while (server.IsListening)
				{
					try
					{
						var ctx = server.GetContext();
						ctx.Response.ContentLength64 = sample.Length;
						ctx.Response.OutputStream.Write(sample, 0, sample.Length);
						ctx.Response.Close();
					}
					catch (Exception) { }
				}
			}) { IsBackground = true }.Start();
			try
			{
				// Autoload takes its URL from the selected port's port.ini, so only COM3 gets one
				// here.
				Ui.Setting(handsets, "COM3", "url", "http://127.0.0.1:" + port + "/fw/sample.upd");
				var portPage = new UIPagePort();
				Ui.Get<ComboBox>(portPage, "_cbPort").Text = "COM3";
				var page = Ui.Show(new UIPageFirmwareInfo());
				page.PortSource = portPage;

				Ui.Call(page, "btn_Autoload", page, EventArgs.Empty);
				string log = Ui.Log(page);
				Assert.Contains("URL: 'http://127.0.0.1:" + port + "/fw/sample.upd'\nProduct: 'StandIn-1'\nDownload to: '", log);
				// The progress line shows received/total bytes, and equal numbers mean the whole
				// file arrived.
				Assert.Contains(string.Format("{0}/{0}\nDownloaded!", sample.Length), log);
				Assert.Equal("StandIn-1, 0123.46", page.FirmwareInfo.ToString());
				Assert.Equal(sample, File.ReadAllBytes(page.FirmwarePath));

				Ui.Call(page, "btn_Autoload", page, EventArgs.Empty);
				Assert.Contains("Found in cache, no live download performed!", Ui.Log(page));

				// Truncating the cached file to 2000 bytes leaves an incomplete cache entry, which
				// autoload must download again in full.
				File.WriteAllBytes(page.FirmwarePath, sample.Take(2000).ToArray());
				Ui.Call(page, "btn_Autoload", page, EventArgs.Empty);
				Assert.Equal(sample, File.ReadAllBytes(page.FirmwarePath));

				// COM4's port.ini supplies no URL, so autoload stops with an error.
				Ui.Get<ComboBox>(portPage, "_cbPort").Text = "COM4";
				Ui.Call(page, "btn_Autoload", page, EventArgs.Empty);
				Assert.Contains("URL cannot be empty!", Ui.Log(page));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
