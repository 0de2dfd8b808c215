// Stands in for the maker's library (Melvinor): the window base, its header and the progress
// controls that the program's pages use. Own code, written from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Melvinor.IO;

namespace Melvinor
{
	public class HeaderButtonEventArgs : EventArgs
	{
		public HeaderButtonEventArgs(UI.MelvinorHeader.ButtonKind button)
		{
			Button = button;
		}

		public UI.MelvinorHeader.ButtonKind Button { get; private set; }
	}
}

namespace Melvinor.UI
{
	/// <summary>
	/// A form with a header (title and buttons), a thin glow strip under it and a master panel for
	/// the content. It polls the serial ports and reports ports that appear or go away.
	/// </summary>
	public class MelvinorForm : Form
	{
		protected Panel _pnTopGlow;
		protected Panel _pnMaster;
		private readonly MelvinorHeader _header;
		private readonly Timer _portPoll = new Timer();
		private HashSet<string> _ports;

		public event EventHandler<HeaderButtonEventArgs> HeaderButtonClick;

		public MelvinorForm()
		{
			_header = new MelvinorHeader();
			_header.Dock = DockStyle.Top;
			_header.ButtonClick += delegate(object sender, HeaderButtonEventArgs e)
			{
				if (HeaderButtonClick != null)
					HeaderButtonClick(this, e);
			};
			_pnTopGlow = new Panel();
			_pnTopGlow.Dock = DockStyle.Top;
			_pnTopGlow.BackColor = Color.LightSkyBlue;
			_pnMaster = new Panel();
			_pnMaster.Dock = DockStyle.Fill;
			Controls.Add(_header);
			Controls.Add(_pnTopGlow);
			Controls.Add(_pnMaster);

			_portPoll.Interval = 1000;
			_portPoll.Tick += delegate { PollPorts(); };
		}

		public MelvinorHeader Header
		{
			get { return _header; }
		}

		/// <summary>
		/// True: no system border; the header is the window's title bar.
		/// </summary>
		public bool Frameless
		{
			get { return FormBorderStyle == FormBorderStyle.None; }
			set { FormBorderStyle = value ? FormBorderStyle.None : FormBorderStyle.Sizable; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			_header.Title = Text;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			PollPorts();
			_portPoll.Start();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			_portPoll.Stop();
			base.OnFormClosed(e);
		}

		/// <summary>
		/// Compares the ports now reported with the last poll; the first poll only takes note.
		/// </summary>
		private void PollPorts()
		{
			var now = new HashSet<string>(SerialPortDescriptorCollection.Evaluate(false).Values.Select(d => d.Port));
			var last = _ports;
			_ports = now;
			if (last == null)
				return;
			foreach (string port in now.Where(p => !last.Contains(p)).ToList())
				OnDeviceArrival(port);
			foreach (string port in last.Where(p => !now.Contains(p)).ToList())
				OnDeviceRemoval(port);
		}

		protected virtual void OnDeviceArrival(string port)
		{
		}

		protected virtual void OnDeviceRemoval(string port)
		{
		}
	}

	/// <summary>
	/// The window's title bar: the form's text and one button per entry of ButtonsRight.
	/// </summary>
	public class MelvinorHeader : UserControl
	{
		public enum ButtonKind
		{
			Close
		}

		public class ButtonCollection : Collection<ButtonKind>
		{
			private readonly MelvinorHeader _owner;

			internal ButtonCollection(MelvinorHeader owner)
			{
				_owner = owner;
			}

			protected override void InsertItem(int index, ButtonKind item)
			{
				base.InsertItem(index, item);
				_owner.AddButton(item);
			}
		}

		private readonly Label _title = new Label();
		private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel();

		public event EventHandler<HeaderButtonEventArgs> ButtonClick;

		public MelvinorHeader()
		{
			Height = 64;
			BackColor = Color.SteelBlue;
			_title.Dock = DockStyle.Fill;
			_title.ForeColor = Color.White;
			_title.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
			_title.TextAlign = ContentAlignment.MiddleLeft;
			_title.Padding = new Padding(12, 0, 0, 0);
			_buttons.Dock = DockStyle.Right;
			_buttons.FlowDirection = FlowDirection.RightToLeft;
			_buttons.Width = 120;
			_buttons.Padding = new Padding(0, 18, 8, 0);
			Controls.Add(_title);
			Controls.Add(_buttons);
			ButtonsRight = new ButtonCollection(this);
		}

		public ButtonCollection ButtonsRight { get; private set; }

		public string Title
		{
			get { return _title.Text; }
			set { _title.Text = value; }
		}

		private void AddButton(ButtonKind kind)
		{
			var b = new Button();
			b.Text = kind.ToString();
			b.BackColor = SystemColors.Control;
			b.Click += delegate
			{
				if (ButtonClick != null)
					ButtonClick(this, new HeaderButtonEventArgs(kind));
			};
			_buttons.Controls.Add(b);
		}
	}

	/// <summary>
	/// A progress bar. Designer settings: Timeout (ms), IgnoreMarquee (show Marquee as Continuous).
	/// </summary>
	public class SmartProgressBar : ProgressBar
	{
		public int Timeout { get; set; }
		public bool IgnoreMarquee { get; set; }

		public new ProgressBarStyle Style
		{
			get { return base.Style; }
			set { base.Style = (IgnoreMarquee && value == ProgressBarStyle.Marquee) ? ProgressBarStyle.Continuous : value; }
		}
	}

	/// <summary>
	/// A map of 0..100 that shows which ranges have been covered (e.g. which image blocks were
	/// sent). Notify may be called from any thread.
	/// </summary>
	public class AccuProgressBar : Control
	{
		private readonly bool[] _marks = new bool[100];

		public AccuProgressBar()
		{
			DoubleBuffered = true;
		}

		public void Reset()
		{
			lock (_marks)
				Array.Clear(_marks, 0, _marks.Length);
			Repaint();
		}

		public void Notify(int start, int end)
		{
			lock (_marks)
				for (int i = Math.Max(start, 0); i < Math.Min(end, 100); i++)
					_marks[i] = true;
			Repaint();
		}

		private void Repaint()
		{
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker)Invalidate);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			lock (_marks)
				for (int i = 0; i < _marks.Length; i++)
					if (_marks[i])
						e.Graphics.FillRectangle(Brushes.SeaGreen, i * Width / 100, 0, Width / 100 + 1, Height);
			e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
		}
	}
}
