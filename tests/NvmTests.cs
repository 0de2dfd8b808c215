/*
 * Exercises the NVM page's fetch and push against the handsets copy, where COM3's nvm.bin plays
 * the handset's NVM. It also checks OBEX request encoding and the handset file system directly.
 * Run clears the log and invokes a private worker method, whose log lines are all present when it
 * returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melvinor.Devices;
using Melvinor.Protocols.Obex;
using Xunit;

namespace FWUUI.Tests
{
	public class NvmTests
	{
		static string Run(UIPageNVM page, string method, string file, string port)
		{
			Ui.Get<UILines>(page, "_lv").Clear();
			Ui.Call(page, method, file, port);
			return Ui.Log(page);
		}

		/// <summary>
		/// Builds the page with a port page set to the given port and enters it, so the worker
		/// methods find a port source.
		/// </summary>
		static UIPageNVM Page(string port)
		{
			var portPage = new UIPagePort();
			Ui.Get<ComboBox>(portPage, "_cbPort").Text = port;
			var page = Ui.Show(new UIPageNVM());
			page.PortSource = portPage;
			page.JustEntered();
			return page;
		}

		[Fact]
		public void StoreThenRestoreMovesTheNvmBothWays()
		{
			string handsets = Ui.NewHandsets();
			string nvm = Path.Combine(handsets, "COM3", "nvm.bin");
			string saved = Path.Combine(handsets, "saved.eep");
			var page = Page("COM3");

			// The NVM path follows the firmware version: 0123.45 gives /Nvm Data/123.eep. Fetch
			// saves that file's bytes, which are nvm.bin's, to the chosen file.
			string log = Run(page, "RunFetch", saved, "COM3");
			Assert.Contains("FW: 0123.45\nNVM Data path: /Nvm Data/123.eep\n.safeDelete previous nvm file\n.nvmReqCreate...\n.fetch: /Nvm Data/123.eep\n.closing...\n'get-nvm' finished!", log);
			Assert.Equal(File.ReadAllBytes(nvm), File.ReadAllBytes(saved));

			File.WriteAllText(saved, "restored NVM");
			log = Run(page, "RunPush", saved, "COM3");
			// 12 is the byte length of "restored NVM". Push writes the file into the handset's
			// nvm.bin.
			Assert.Contains(".send: 12 bytes\n.nvmReqApply...\n.closing...\n'put-nvm' finished!", log);
			Assert.Equal("restored NVM", File.ReadAllText(nvm));
			Assert.True(Ui.Get<Button>(page, "_btnPush").Enabled);

			// Setting the firmware to 0120.45 changes the path to /Nvm Data/120.eep, showing it
			// follows the stored version.
			Ui.Setting(handsets, "COM3", "firmware", "0120.45");
			File.WriteAllText(saved, "NVM of 0120");
			Assert.Contains("FW: 0120.45\nNVM Data path: /Nvm Data/120.eep\n", Run(page, "RunPush", saved, "COM3"));
			Assert.Equal("NVM of 0120", File.ReadAllText(nvm));
		}

		[Fact]
		public void AFailureIsPrintedAndTheButtonsComeBack()
		{
			string handsets = Ui.NewHandsets();
			var page = Page("COM3");
			// Removing COM3's folder makes the port unknown, so opening it fails.
			Directory.Delete(Path.Combine(handsets, "COM3"), true);
			string log = Run(page, "RunFetch", Path.Combine(handsets, "x.eep"), "COM3");
			Assert.Contains("Exception: 'System.IO.IOException: The port 'COM3' does not exist.", log);
			// The finished line and the re-enabled Fetch button show that cleanup still runs after
			// a failure.
			Assert.Contains("\n'get-nvm' finished!", log);
			Assert.True(Ui.Get<Button>(page, "_btnFetch").Enabled);
		}

		[Fact]
		public void ObexHeadersRoundTripAndAMissingFileAnswersNotFound()
		{
			var request = new Request(Request.GET | Request.FINAL);
			request.Headers.Add(Header.Name("/Nvm Data/123.eep"));
			// Encodes as tag, one-byte length and value, so the decoded data is 0x33, 1, 2.
			request.Headers.Add(Header.AppParamsID.CreateHeader(0x33, 2));
			request.Headers.Add(new Header(Header.END_OF_BODY, new byte[] { 1, 2, 3 }));
			byte[] packet = request.Encode();
			// The packet begins with the request code and a two-byte length equal to the whole
			// packet, here under 256 bytes.
			Assert.Equal(new byte[] { 0x83, 0, (byte)packet.Length }, packet.Take(3));
			var decoded = Request.Decode(packet);
			Assert.Equal("/Nvm Data/123.eep", decoded.Find(Header.NAME).Text);
			Assert.Equal(new byte[] { 0x33, 1, 2 }, decoded.Find(Header.APP_PARAMS).Data);
			Assert.Equal(new byte[] { 1, 2, 3 }, decoded.Body);
			// A packet one byte shorter than its stated length is rejected.
			Assert.Throws<InvalidDataException>(() => Request.Decode(packet.Take(packet.Length - 1).ToArray()));

			Ui.NewHandsets();
			using (var handset = new Handset("COM3"))
			{
				// GetFile throws for a missing file, while ExistsFile simply answers false.
				Assert.Throws<FileNotFoundException>(() => handset.FileSystem.GetFile("/Nvm Data/none.eep"));
				Assert.False(handset.FileSystem.ExistsFile("/Nvm Data/none.eep"));
				Assert.Equal(new[] { "garden.txt" }, handset.FileSystem.GetFolder("/Pictures").Select(f => f.Name));
			}
		}
	}
}
