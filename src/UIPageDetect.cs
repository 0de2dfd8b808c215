/*
 * Wizard page that lists active serial ports whose caption starts with "Gigaset". It probes each
 * port with AT commands to build its label, then chooses the next page. The NextPage setter takes
 * a Hashtable of pages keyed "auto" and "manual", and the getter returns the chosen one. _next is
 * set only while a port is selected or after the manual button is pressed. FlowControl must be
 * assigned before detection or selection, because both call UpdateFlow.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Melvinor;
using Melvinor.IO;
using Melvinor.Threading;

namespace FWUUI
{
	public partial class UIPageDetect : UserControl, IUIPage
	{
		/// <summary>
		/// Each new construction overwrites this, so Instance returns the most recently created
		/// page.
		/// </summary>
		private static UIPageDetect _instance;
		public MainForm FlowControl;
		private object _next;

		public UIPageDetect()
		{
			InitializeComponent();
			_instance = this;
		}

		public static UIPageDetect Instance
		{
			get { return _instance; }
		}

		private void _btnDetect_Click(object sender, EventArgs ea)
		{
			Detect(false);
		}

		public void Detect(bool supressMessages)
		{
			Enabled = false;
			Cursor = Cursors.WaitCursor;
			// Clearing _next and refreshing the flow first blocks forward navigation while the
			// scan runs.
			_next = null;
			FlowControl.UpdateFlow();
			try
			{
				_lbPorts.Items.Clear();
				SerialPortDescriptorCollection spds = SerialPortDescriptorCollection.Evaluate(false);
				foreach (SerialPortDescriptor spd in spds.Values)
				{
					if (spd.IsActive && spd.Caption != null && spd.Caption.StartsWith("Gigaset"))
					{
						// If probing a port throws, that port is silently left out of the list.
						try
						{
							_lbPorts.Items.Add(new PortItem(spd));
						} catch {}
					}
				}
				if (_lbPorts.Items.Count == 0)
				{
					if (!supressMessages)
					{
						MessageBox.Show("No devices found!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
				else
				{
					// Selecting the first entry raises the selection events, which call
					// UpdateSettings and point _next at the "auto" page.
					_lbPorts.SelectedIndex = 0;
					UIPagePort.Instance.Reset();
				}
			} catch (Exception e)
			{
				MessageBox.Show(e.Message, "Unexpected Exception Occurs!", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} finally
			{
				Enabled = true;
				Cursor = Cursors.Arrow;
				// This runs even after an exception, so _next and the navigation state always
				// match the current selection.
				UpdateSettings();
				FlowControl.UpdateFlow();
			}
		}

		public SerialPortDescriptor SelectedObject
		{
			get
			{
				PortItem pi = _lbPorts.SelectedItem as PortItem;
				if (pi == null)
					return null;
				else
					return pi.SerialPortDescriptor;
			}
		}

		#region IUIPage Members
		public bool AboutToLeave(int dir)
		{
			// Only forward moves are gated; going backward always returns false.
			if (dir > 0)
				return _next != null;
			else
				return false;
		}

		public void JustEntered()
		{
			UpdateSettings();
			// Detection runs automatically on entry only while the list is empty, and without the
			// "no devices" warning.
			if (_lbPorts.Items.Count == 0)
			{
				this.Detect(true);
			}
		}

		public void CopyToClipboard()
		{
			Clipboard.Clear();
		}

		private Hashtable _pages;

		public object NextPage
		{
			get { return _next; }
			set { _pages = value as Hashtable; }
		}
		#endregion

		private void UpdateSettings()
		{
			UIPagePort.Instance.Reset();
			UIPagePort.Instance.JustEntered();
			// When a port is selected this indexes _pages, so NextPage must have been given the
			// page table first.
			_next = SelectedObject != null ? _pages["auto"] : null;
		}

		private void _lbPorts_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSettings();
			FlowControl.UpdateFlow();
		}

		private void _lbPorts_SelectedValueChanged(object sender, EventArgs e)
		{
			UpdateSettings();
			FlowControl.UpdateFlow();
		}

		private void _btnManual_Click(object sender, EventArgs e)
		{
			if (_pages == null)
				return;
			_next = _pages["manual"];
			FlowControl.NextPage();
		}

		private class PortItem
		{
			private SerialPortDescriptor _spd;
			private string _label;

			public PortItem(SerialPortDescriptor spd)
			{
				_spd = spd;
				SerialPortLink sp = new SerialPortLink();
				sp.Open(_spd.Port);
				try
				{
					AT s = new AT(sp);
					AT.Result wppn = s.Invoke("AT^WPPN");
					AT.Result sgst = s.Invoke("AT^SGST");
					string mode = null;
					try
					{
						string[] MODE_MAP = new string[] { null, "(EMERGENCY)" };
						// The first comma-separated field after character 6 of the first response
						// line is used as an index. For example, "1" gives "(EMERGENCY)" and "0"
						// gives null; a parse failure or out-of-range value also leaves mode null.
						mode = MODE_MAP[int.Parse(sgst[0].Substring(6).Split(',')[0].Trim())];
					}
					catch {}
					// The label shows the port name, the first WPPN response line and the mode if
					// one was found.
					_label = string.Format("{0} > {1} {2}", _spd.Port, wppn[0], mode != null ? mode : "");
				}
				finally
				{
					// The port is closed whether or not the queries succeed, so probing never
					// leaves it open.
					sp.Close();
				}
			}

			public SerialPortDescriptor SerialPortDescriptor
			{
				get { return _spd; }
			}

			public override string ToString()
			{
				return _label;
			}
		}
	}
}
