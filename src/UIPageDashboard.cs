using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace FWUUI
{
	/// <summary>
	/// Chooses the task: one button per key of the page table; a click goes on to that page.
	/// </summary>
	public partial class UIPageDashboard : UserControl, IUIPage
	{
		public MainForm FlowControl;
		private Hashtable _pages;
		private object _next;

		public UIPageDashboard()
		{
			InitializeComponent();
		}

		private void Choose(string key)
		{
			_next = _pages[key];
			FlowControl.NextPage();
		}

		#region IUIPage Members
		public bool AboutToLeave(int dir)
		{
			return true;
		}

		public void JustEntered()
		{
		}

		public void CopyToClipboard()
		{
			Clipboard.Clear();
		}

		public object NextPage
		{
			get { return _next; }
			// The setter takes the page table, as on the detect page, and makes its buttons.
			set
			{
				_pages = value as Hashtable;
				_buttons.Controls.Clear();
				foreach (string key in _pages.Keys.Cast<string>().OrderBy(k => k))
				{
					var button = new Button();
					button.Name = key;
					button.Text = key;
					button.Size = new System.Drawing.Size(165, 42);
					button.Click += delegate { Choose(key); };
					_buttons.Controls.Add(button);
				}
			}
		}
		#endregion
	}
}
