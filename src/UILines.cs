/*
 * Shows log lines in a single-column ListView with alternating background colours, and copies them
 * to the clipboard as both HTML and plain text. Print appends a row and scrolls to it, while
 * PrintLast rewrites the last row instead. Both use a blocking Invoke when called off the UI
 * thread. Printer binds a colour and font so callers need not pass them on every call. Copying is
 * triggered from the context menu, from a Ctrl+C key press or through CopyToClipboard.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Diagnostics;

namespace FWUUI
{
	public partial class UILines : UserControl {
		/// <summary>
		/// Index 0 is used for rows added when the row count is even, index 1 when it is odd.
		/// </summary>
		static Color[] BackColors = new[] { Color.FromArgb(0xF0F0F0), Color.FromArgb(0xF9F9F8) };

		public class Printer {
			private UILines _ln;
			private Color _c;
			private Font _f;

			public Printer(UILines ln, Color c, FontStyle fs) {
				// Each Printer builds its own Font from the control's font with the given style,
				// so printers with different styles can share one control.
				this._f = new Font(ln.Font, fs);
				this._c = c;
				this._ln = ln;
			}

			public void PrintLast(string format, params object[] args) { _ln.PrintLast(_c, _f, format, args); }
			public void PrintLast(string msg) { _ln.PrintLast(_c, _f, msg); }

			public void Print(string format, params object[] args) { _ln.Print(_c, _f, format, args); }
			public void Print(string msg) { _ln.Print(_c, _f, msg); }

      
		}

		public UILines() {
			InitializeComponent();
		}

		private void UILines_SizeChanged(object sender, EventArgs e) {
			// Keeps the only column 5 pixels narrower than the list.
			_lv.Columns[0].Width = _lv.Width - 5;
		}

    public Printer GetPrinter(Color c, FontStyle fs)
    {
      return new Printer(this, c, fs);
    }
    
    public Printer GetPrinter(Color c) { return GetPrinter(c, FontStyle.Regular); }

    public void PrintLast(Color c, Font f, string msg) { PrintLastInternal(c, f, msg); }
		public void Print(Color c, Font f, string msg) { PrintInternal(c, f, msg); }

		private void PrintInternal(Color c, Font f, string msg) {
			// Invoke blocks the caller until the row is added, so one worker's lines appear in the
			// order it prints them.
			if(InvokeRequired) {
        Invoke(new MethodInvoker(() => { 
          PrintLine(c, f , msg);
        }));

				return;
			}

      PrintLine(c, f, msg);

		}

		private void PrintLastInternal(Color c, Font f, string msg) {
			if(InvokeRequired) {
        Invoke(new MethodInvoker(() => { 
          PrintLastLine(c, f , msg);
        }));

				return;
			}

      PrintLastLine(c, f, msg);
    }
		
    private void PrintLine(Color c, Font f, string msg)
    {
      var lvi = new ListViewItem(msg);
      lvi.ForeColor = c;
      // The colour is picked from the row count before the add: with 3 rows, the new fourth row
      // gets BackColors[1].
      lvi.BackColor = BackColors[(_lv.Items.Count % 2) == 0 ? 0 : 1];
      lvi.Font = f;
      _lv.Items.Add(lvi);
      // Setting TopItem scrolls the list so the new row is at the top of the view.
      _lv.TopItem = lvi;
    }

    private void PrintLastLine(Color c, Font f, string msg)
    {
      // Rewrites the last row's text, colour and font in place, or adds a row when the list is
      // empty. A reused row keeps its background, and the view scrolls only when a row is added.
      bool reuse = (_lv.Items.Count != 0);
      var lvi = reuse ? _lv.Items[_lv.Items.Count - 1] : new ListViewItem(msg);
      lvi.ForeColor = c;
      lvi.Font = f;

      if (!reuse)
      {
        _lv.Items.Add(lvi);
        _lv.TopItem = lvi;
      }
      else
      {
        lvi.Text = msg;
      }
    }


    public void Print(Color c, Font f, string format, params object[] args)
    {
      // Formatting happens before the thread check, so a format error is thrown on the caller's
      // thread.
      Print(c, f, string.Format(format, args));
    }

    public void PrintLast(Color c, Font f, string format, params object[] args)
    {
      PrintLast(c, f, string.Format(format, args));
    }

    public void Clear() {
			if(InvokeRequired) {
        Invoke(new MethodInvoker(() => { 
          ClearInternal();
        }));

				return;
			}

			ClearInternal();
		}

		private void ClearInternal() {
			_lv.Items.Clear();
		}
	
    public void CopyToClipboard()
    {
      PerformCopyToClipboard();
    }


    private string To8DigitString(int x)
    {
      // Pads to width 8 with spaces: 1234 becomes four spaces followed by 1234, the same length as
      // each placeholder.
      return string.Format("{0,8}", x);
    }

    private void _miCopy_Click(object sender, EventArgs e)
    {
      PerformCopyToClipboard();
    }

    private void PerformCopyToClipboard()
    {
      var str = new StringBuilder();
      var textCopy = new List<string>();

      string title = "";

      // This is the clipboard HTML header. Each eight-character placeholder is later replaced by
      // an eight-character number, so offsets measured with the placeholders in place stay
      // correct. The selection reuses the fragment placeholders.
      string sHeader = "Format:HTML Format\r\nVersion:1.0\r\nStartHTML:<<<<<<<1\r\nEndHTML:<<<<<<<2"
         + "\r\nStartFragment:<<<<<<<3\r\nEndFragment:<<<<<<<4\r\nStartSelection:<<<<<<<3\r\nEndSelection:<<<<<<<4\r\n";

      string pre =
        "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">"
          + "<HTML><HEAD><TITLE>" + title + "</TITLE></HEAD><BODY><!--StartFragment-->";

      string post = "<!--EndFragment--></BODY></HTML>";


      str.Append(sHeader);

      // Offsets are UTF-8 byte counts, as the HTML format expects.
      int posPre = Encoding.UTF8.GetByteCount(str.ToString());
      // posPre is where the HTML document starts, just after the header. posStart is where the
      // fragment starts, after the opening tags and the StartFragment marker.
      str.Append(pre);
      int posStart = Encoding.UTF8.GetByteCount(str.ToString());

      foreach (ListViewItem lvi in _lv.Items)
      {
        // Font size is formatted with en-US culture so a decimal comma never appears in the CSS.
        // Colour drops the alpha byte: 0xFF336699 gives "336699". Item text is HTML-escaped.
        string htmlLine = string.Format("<span style='font-family:{1}; font-size:{2}pt; font-weight:{3}; color:#{4};'>{0}</span><br />", System.Net.WebUtility.HtmlEncode(lvi.Text), lvi.Font.Name,
                          lvi.Font.SizeInPoints.ToString(new System.Globalization.CultureInfo("en-us")),
                          lvi.Font.Bold ? "bold" : "regular",
                          ((lvi.ForeColor.ToArgb() & 0x00FFFFFF).ToString("X6")));
        str.Append(htmlLine);
        textCopy.Add(lvi.Text);
      }

      str.Append("<br />");

      // The fragment ends after the trailing break and before the EndFragment marker; posFile is
      // the total length in bytes.
      int posEnd = Encoding.UTF8.GetByteCount(str.ToString());
      str.Append(post);
      int posFile = Encoding.UTF8.GetByteCount(str.ToString());

      str.Replace("<<<<<<<1", To8DigitString(posPre));
      str.Replace("<<<<<<<2", To8DigitString(posFile));
      str.Replace("<<<<<<<3", To8DigitString(posStart));
      str.Replace("<<<<<<<4", To8DigitString(posEnd));

      string result = str.ToString();
      // The empty last entry makes the plain text end with a line break after the final row.
      textCopy.Add("");
      string clip = string.Join("\r\n", textCopy.ToArray());

      IDataObject data_object = new DataObject();
      data_object.SetData(DataFormats.Html, result);
      data_object.SetData(DataFormats.UnicodeText, clip);
      Clipboard.Clear();
      // Passing true keeps the data on the clipboard after the application exits.
      Clipboard.SetDataObject(data_object, true);

      // For 300 ms the control is disabled while messages are pumped every 10 ms, so it ignores
      // input without freezing the window.
      this.Enabled = false;
      var sw = Stopwatch.StartNew();
      while (sw.ElapsedMilliseconds < 300)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      this.Enabled = true;
    }

    private void UILines_KeyPress(object sender, KeyPressEventArgs e)
    {
      switch (e.KeyChar)
      {
        case 'c':
        case 'C':
        // '\x03' is the character a Ctrl+C press produces. The copy runs only when Control is the
        // sole modifier, so Ctrl+Shift+C does nothing here.
        case '\x03':
          {
            if (Control.ModifierKeys == Keys.Control)
            {
              PerformCopyToClipboard();
            }

          }
          break;
        default:
          break;
      }
    }

  }
}
