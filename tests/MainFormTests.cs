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

				Ui.PumpUntil(() => panel.Controls.Contains(detect) && detect.SelectedObject != null && next.Enabled);
				Assert.StartsWith("FirmwareUpdate UI [", form.Text);

				next.PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(dash) && prev.Enabled);
				Assert.False(next.Enabled);

				((Button)dash.Controls.Find("nvm", true)[0]).PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(nvm)
					&& Ui.Get<Label>(nvm, "_lbSerialPort").Text == "COM3");

				prev.PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(dash));
				prev.PerformClick();
				Ui.PumpUntil(() => panel.Controls.Count == 1 && panel.Controls.Contains(detect));
				Assert.False(prev.Enabled);
			}
		}
	}
}
