/*
 * Runs the real main window: page navigation with Next, Prev and a dashboard button, Ctrl+C
 * copying the shown page's log, and the about dialog. Each test first makes a fresh handsets copy,
 * so detection finds the COM3 handset.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FWUUI.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void PageFlowGoesFromDetectThroughTheDashboardAndBack()
		{
			Ui.NewHandsets();
			using (var form = new MainForm())
			{
				form.Show();
				var panel = Ui.Get<Panel>(form, "_panel");
				var next = Ui.Get<Button>(form, "_btnNext");
				var prev = Ui.Get<Button>(form, "_btnPrev");
				var detect = Ui.Get<UIPageDetect>(form, "uip_detect");
				var dash = Ui.Get<UIPageDashboard>(form, "uip_dash");
				var nvm = Ui.Get<UIPageNVM>(form, "uip_nvm");

				// The detect page must be shown with a device selected and Next enabled before the
				// test moves on.
				Ui.PumpUntil(() => panel.Controls.Contains(detect) && detect.SelectedObject != null && next.Enabled);
				Assert.StartsWith("FirmwareUpdate UI [", form.Text);

				next.PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(dash) && prev.Enabled);
				// Next is disabled on the dashboard, and its own buttons choose the next page.
				Assert.False(next.Enabled);

				((Button)dash.Controls.Find("nvm", true)[0]).PerformClick();
				// The NVM page shows the port that detection selected.
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(nvm)
					&& Ui.Get<Label>(nvm, "_lbSerialPort").Text == "COM3");

				prev.PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(dash));
				prev.PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(detect));
				// Prev is disabled again on the first page.
				Assert.False(prev.Enabled);
			}
		}
	

		[Fact]
		public void CtrlCCopiesTheLogLinesOfThePageShown()
		{
			string handsets = Ui.NewHandsets();
			using (var form = new MainForm())
			{
				form.Show();
				var fwi = Ui.Get<UIPageFirmwareInfo>(form, "uip_fwi");
				Ui.Get<TextBox>(fwi, "_path").Text = Path.Combine(handsets, "sample.upd");
				Ui.Call(fwi, "btn_Reload", fwi, EventArgs.Empty);
				Ui.PumpUntil(() => Ui.Get<UIPageDetect>(form, "uip_detect").SelectedObject != null);
				// ChangePage is retried until it accepts the move and the panel holds only the
				// firmware-info page.
				Ui.PumpUntil(() => form.ChangePage(fwi, +1) && Ui.Get<Panel>(form, "_panel").Controls.Count == 1);
				Clipboard.Clear();
				var msg = Message.Create(form.Handle, 0x100, (IntPtr)(int)Keys.C, IntPtr.Zero);
				// ProcessCmdKey is called directly with Ctrl+C, and the clipboard receives the log
				// lines joined by CRLF.
				Ui.Call(form, "ProcessCmdKey", msg, Keys.Control | Keys.C);
				// Everything before the first CRC line must end with the Target and Firmware
				// lines. The appended CRLF restores the one the split removed.
				Assert.EndsWith("\r\nTarget: StandIn-1\r\nFirmware: 0123.46\r\n", Clipboard.GetText().Split(new[] { "\r\nCRC" }, 2, StringSplitOptions.None)[0] + "\r\n");
			}
		}

		[Fact]
		public void AboutOpensWithTheImageAndClosesOnAClick()
		{
			Ui.NewHandsets();
			using (var form = new MainForm())
			{
				form.Show();
				AboutForm about = null;
				// The About handler does not return while its window is open. A timer firing
				// inside that window's message loop therefore finds the window and clicks it
				// closed.
				var clicker = new Timer { Interval = 300 };
				clicker.Tick += delegate
				{
					about = Application.OpenForms.OfType<AboutForm>().FirstOrDefault();
					if (about != null)
					{
						clicker.Stop();
						Ui.Call(about, "AboutForm_Click", about, EventArgs.Empty);
					}
				};
				clicker.Start();
				Ui.Call(form, "_btnAbout_Click", form, EventArgs.Empty);
				Assert.NotNull(about);
				Assert.Equal(DialogResult.OK, about.DialogResult);
				Assert.Equal(new System.Drawing.Size(400, 380), about.Size);
			}
		}
	}
}
