using System;
using System.Windows.Forms;
using Melvinor.IO;

namespace FWUUI
{
	/// <summary>
	/// Manual port setup: lists the ports and lets the user pick or type one. The firmware and NVM
	/// pages use PortName.
	/// </summary>
	public partial class UIPagePort : UserControl, IUIPage
	{
		private static UIPagePort _instance;
		private object _next;

		public UIPagePort()
		{
			InitializeComponent();
			_instance = this;
		}

		public static UIPagePort Instance
		{
			get { return _instance; }
		}

		public string PortName
		{
			get { return _cbPort.Text.Trim(); }
		}

		public void Reset()
		{
			_cbPort.Text = "";
		}

		#region IUIPage Members
		public bool AboutToLeave(int dir)
		{
			// Forward is held back while no port is set.
			return dir <= 0 || PortName.Length > 0;
		}

		/// <summary>
		/// Lists the ports again and takes the port of the handset selected on the detect page,
		/// when there is one.
		/// </summary>
		public void JustEntered()
		{
			string port = PortName;
			_cbPort.Items.Clear();
			foreach (SerialPortDescriptor spd in SerialPortDescriptorCollection.Evaluate(false).Values)
				_cbPort.Items.Add(spd.Port);
			SerialPortDescriptor detected = UIPageDetect.Instance.SelectedObject;
			_cbPort.Text = detected != null ? detected.Port : port;
		}

		public void CopyToClipboard()
		{
			Clipboard.Clear();
		}

		public object NextPage
		{
			get { return _next; }
			set { _next = value; }
		}
		#endregion
	}
}
