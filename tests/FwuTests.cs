/*
 * Drives the firmware-update page against the handsets copy from Ui.NewHandsets. Run wires a port
 * page, a firmware-info page loaded with a built image, and the update page, then clicks QUC or
 * FWU and pumps messages until the run ends. The tests read the log and the port's port.ini, where
 * a successful update stores the new firmware version. Settings changed in one run stay for the
 * next within the same copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FWUUI.Tests
{
	public class FwuTests
	{
		/// <summary>
		/// Chooses the port and the image as the program does, then clicks QUC or FWU and waits
		/// for the run to end; returns the log.
		/// </summary>
		static string Run(string handsets, string port, byte[] image, bool quc)
		{
			var portPage = new UIPagePort();
			Ui.Get<ComboBox>(portPage, "_cbPort").Text = port;
			var fwi = Ui.Show(new UIPageFirmwareInfo());
			Ui.Get<TextBox>(fwi, "_path").Text = Images.Save(handsets, "fw.upd", image);
			Ui.Call(fwi, "btn_Reload", fwi, EventArgs.Empty);
			var fwu = Ui.Show(new UIPageFWU());
			fwu.PortSource = portPage;
			fwu.BinarySource = fwi;
			// Called before the click, as when the page is entered.
			fwu.JustEntered();
			// Cleared so that Messages holds only boxes from this run, which lets a test use
			// Single.
			Ui.Messages.Clear();
			Ui.Call(fwu, quc ? "_btnQUC_Click" : "_btnFWU_Click", fwu, EventArgs.Empty);
			// && binds tighter than ||. The wait ends on the port error, or on Finished! once the
			// FWU button is enabled again.
			Ui.PumpUntil(() => Ui.Log(fwu).EndsWith("Go back!") || Ui.Log(fwu).EndsWith("\nFinished!") && Ui.Get<Button>(fwu, "_btnFWU").Enabled);
			// FWU runs wait further until PumpUntil has closed the result box or an error line
			// appears, while QUC runs need no box.
			Ui.PumpUntil(() => quc || Ui.Messages.Count > 0 || Ui.Log(fwu).Contains("ERRR"));
			return Ui.Log(fwu);
		}

		[Fact]
		public void FirmwareUpdateSendsTheImageAndTheHandsetTakesItsVersion()
		{
			string handsets = Ui.NewHandsets();
			string log = Run(handsets, "COM3", Images.Build(), false);
			// The COM3 handset starts at 0123.45 and the default image is 0123.46, so an update is
			// needed.
			Assert.Contains("Handset: StandIn-1\nHandset's Firmware: 0123.45\nMode: T205_USB @ Attached\n", log);
			Assert.Contains("FWU.DeviceStatus: CheckingFile:0", log);
			Assert.Contains("FWU.DeviceStatus: Flashing:0\nFWU.UpdateStatus: Finished:0\nFWU Performed OK!", log);
			Assert.Contains("Handset's Firmware: 0123.46\nFinished!", log);
			Assert.Contains("Current FW: 0123.46", Ui.Messages.Single());
			Assert.Equal("0123.46", Ui.Setting(handsets, "COM3", "firmware"));
		}

		[Fact]
		public void UpdateRulesCheckNotRequiredCrcInterfaceAndReadyToAttach()
		{
			string handsets = Ui.NewHandsets();

			// QUC with a 0124 image: the part before the dot differs from the handset's 0123,
			// which only warns. QUC skips the file check and leaves the stored version alone.
			string log = Run(handsets, "COM3", Images.Build("0124.01"), true);
			Assert.Contains("*** WARN: Target differs: hs(0123) != pc(0124)!", log);
			Assert.Contains("FWU.UpdateStatus: Progress:", log);
			Assert.Contains("QUC Performed OK!", log);
			Assert.DoesNotContain("CheckingFile", log);
			Assert.Equal("0123.45", Ui.Setting(handsets, "COM3", "firmware"));

			// After the QUC the handset still has 0123.45, so an image of that same version is
			// reported as not required.
			log = Run(handsets, "COM3", Images.Build("0123.45"), false);
			Assert.Contains("FWU.UpdateStatus: NotRequired:0\nFWU NotRequired.", log);
			Assert.DoesNotContain("CheckingFile", log);

			log = Run(handsets, "COM3", Images.Build(badHeaderCrc: true), false);
			Assert.Contains("FWU.UpdateStatus: Failed:0\n => CRC error\nERROR!", log);
			Assert.Equal("0123.45", Ui.Setting(handsets, "COM3", "firmware"));

			// Serial stays in COM3's port.ini for all later runs, which is why the next successful
			// update uses COM4.
			Ui.Setting(handsets, "COM3", "interface", "Serial");
			log = Run(handsets, "COM3", Images.Build(), false);
			Assert.Contains("*** WARN: device should be connected via USB!", log);
			Assert.Contains(" => Wrong interface\nERROR!", log);
			Assert.Equal("0123.45", Ui.Setting(handsets, "COM3", "firmware"));

			// COM4's handset starts in ReadyToAttach and updates without progress lines.
			log = Run(handsets, "COM4", Images.Build(), false);
			Assert.Contains("Mode: T205_USB @ ReadyToAttach", log);
			Assert.DoesNotContain("Progress", log);
			Assert.Contains("FWU Performed OK!", log);
			Assert.Equal("0123.46", Ui.Setting(handsets, "COM4", "firmware"));

			// An empty port leaves the port source unset, and the run ends at once with Go back!
			log = Run(handsets, "", Images.Build(), false);
			Assert.Contains("*** ERRR: Port source is not set! Go back!", log);
		}
	}
}
