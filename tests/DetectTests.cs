using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melvinor;
using Melvinor.IO;
using Xunit;

namespace FWUUI.Tests
{
	public class DetectTests
	{
		[Fact]
		public void DetectListsTheHandsetsAndFollowsPortsComingAndGoing()
		{
			string handsets = Ui.NewHandsets();
			using (var form = new MainForm())
			{
				form.Show();
				var detect = Ui.Get<UIPageDetect>(form, "uip_detect");
				var list = Ui.Get<ListBox>(detect, "_lbPorts");
				Ui.PumpUntil(() => list.Items.Count == 2);
				Assert.Equal(new[] { "COM3 > Kitchen ", "COM4 > Office (EMERGENCY)" }, list.Items.Cast<object>().Select(i => i.ToString()));
				Assert.Equal("COM3", detect.SelectedObject.Port);

				// Removing the port's folder makes that port disappear, so the list should shrink
				// and the selection should move to COM4.
				Directory.Delete(Path.Combine(handsets, "COM3"), true);
				Ui.PumpUntil(() => list.Items.Count == 1);
				Assert.Equal("COM4", detect.SelectedObject.Port);
				Assert.Equal("COM4", UIPagePort.Instance.PortName);
			}
		}

		[Fact]
		public void ManualPortSetupHoldsBackWithoutAPortAndHandsOnTheChosenOne()
		{
			Ui.NewHandsets();
			using (var form = new MainForm())
			{
				form.Show();
				var detect = Ui.Get<UIPageDetect>(form, "uip_detect");
				var port = Ui.Get<UIPagePort>(form, "uip_port");
				var fwu = Ui.Get<UIPageFWU>(form, "uip_fwu");
				var panel = Ui.Get<Panel>(form, "_panel");
				Ui.PumpUntil(() => detect.SelectedObject != null);

				Ui.Get<Button>(detect, "_btnManualPort").PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(port));
				var combo = Ui.Get<ComboBox>(port, "_cbPort");
				Ui.PumpUntil(() => combo.Items.Count == 3);
				Assert.Equal("COM3", port.PortName);

				// A port of only a space counts as no port, so leaving for the dashboard is
				// expected to be refused.
				combo.Text = " ";
				Assert.False(form.ChangePage(Ui.Get<UIPageDashboard>(form, "uip_dash"), +1));
				combo.Text = "COM4";
				Assert.Equal("COM4", port.PortName);
				// JustEntered is called directly so the firmware page reads the chosen port
				// without a page change.
				fwu.JustEntered();
				Assert.Equal("COM4", Ui.Get<Label>(fwu, "_lbSerialPort").Text);
			}
		}

		[Fact]
		public void ATGivesTheAnswerLinesWithoutOKAndThrowsOnError()
		{
			Ui.NewHandsets();
			var link = new SerialPortLink();
			link.Open("COM3");
			var at = new AT(link);
			AT.Result r = at.Invoke("AT+CGMR");
			Assert.Equal(1, r.Count);
			Assert.Equal("+CGMR: 0123.45", r[0]);
			Assert.Equal(0, at.Invoke("ATZ").Count);
			Assert.Throws<InvalidOperationException>(() => at.Invoke("AT^UNKNOWN"));
			Assert.Equal("Kitchen", at.Invoke("AT^WPPN")[0]);
			// COM9 has no handset folder, so opening it is expected to throw IOException.
			Assert.Throws<IOException>(() => new SerialPortLink().Open("COM9"));
		}
	}
}
