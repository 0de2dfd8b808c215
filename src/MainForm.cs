/*
 * Hosts a wizard of UI pages in one panel, sliding each new page in from the right on Next and
 * from the left on Prev. OnLoad links the page instances to each other and to the form, sets each
 * page's NextPage, then shows the detect page. ChangePage does the navigation: it asks the leaving
 * page for consent, swaps the controls in _panel and animates both with a timer. _stack records
 * the pages left by Next so Prev can return to them, and button clicks are deferred through
 * Enqueue so navigation runs as a later message on the UI thread.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using Melvinor;
using Melvinor.Threading;

namespace FWUUI
{
  public partial class MainForm : Melvinor.UI.MelvinorForm
  {
    class PageStack : Stack<UserControl> { }

    /// <summary>
    /// History of pages left through NextPage; the top is the page PrevPage returns to.
    /// </summary>
    PageStack _stack = new PageStack();
    
    /// <summary>
    /// One instance of each page lives as long as the form, so a page revisited through Prev or
    /// Next keeps its state.
    /// </summary>
    UIPageFWU uip_fwu = new UIPageFWU();
    UIPageDetect uip_detect = new UIPageDetect();
    UIPagePort uip_port = new UIPagePort();
    UIPageFirmwareInfo uip_fwi = new UIPageFirmwareInfo();
    UIPageDashboard uip_dash = new UIPageDashboard();
    UIPageNVM uip_nvm = new UIPageNVM();

    public MainForm()
    {
      InitializeComponent();
      // The title is the Tag text followed by the entry assembly's version in square brackets.
      Text = (Tag as string) + " [" + Assembly.GetEntryAssembly().GetName().Version.ToString() + "]";
      Icon = FWUUI.Properties.Resources.Ico_MainApp;

      KeyPreview = true;
      Frameless = true;

      Header.ButtonsRight.Add(Melvinor.UI.MelvinorHeader.ButtonKind.Close);
      HeaderButtonClick += new EventHandler<HeaderButtonEventArgs>(MainForm_HeaderButtonClick);


    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Several pages take the port page as PortSource, the update page takes the firmware-info
      // page as BinarySource, and the FlowControl pages get a reference to this form.
      uip_fwu.PortSource = uip_port;
      uip_fwi.PortSource = uip_port;
      uip_fwu.BinarySource = uip_fwi;
      uip_detect.FlowControl = this;

      uip_dash.FlowControl = this;
      uip_nvm.PortSource = uip_port;

      // NextPage holds either a single page or a Hashtable of pages keyed by string, here "auto"
      // for the dashboard and "manual" for the port page.
      uip_detect.NextPage = new Hashtable { { "auto", uip_dash },
                                            { "manual", uip_port}
                                         };

      uip_port.NextPage = uip_dash;

      uip_dash.NextPage = new Hashtable{ { "fwu", uip_fwi }, 
                                         { "nvm", uip_nvm }
                                       };

      uip_fwi.NextPage = uip_fwu;

      

      // This calls ChangePage directly instead of NextPage, so nothing is pushed and Prev starts
      // disabled on the first page.
      ChangePage(uip_detect, +1);
    }

    void MainForm_HeaderButtonClick(object sender, HeaderButtonEventArgs e)
    {
      switch (e.Button)
      {
        case Melvinor.UI.MelvinorHeader.ButtonKind.Close: Close(); break;
        default:
          break;
      }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {

      // Every key combination that reaches the form is logged before the Ctrl+C check.
      Program.Log.WriteInfo("??? {0}", keyData);

      switch (keyData)
      {
        // Ctrl+C copies the current page's contents when it is an IUIPage. The key is not reported
        // as handled, so base processing still runs.
        case Keys.Control | Keys.C: {
            var uip = _current as IUIPage;
            if(uip != null) {
              uip.CopyToClipboard();
            }
            
          }
          break;
        default:
          break;
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Closing is cancelled when the update page refuses to be left. Direction 0 marks a close,
      // as opposed to Prev (-1) or Next (+1).
      e.Cancel = !uip_fwu.AboutToLeave(0);
    }

    public void NextPage()
    {
      // The current page must be an IUIPage. A null NextPage means there is no next page, and
      // nothing happens.
      object nextPage = (_current as IUIPage).NextPage;
      if (nextPage == null)
        return;

      object prev = _current;

      // The old page is pushed only when ChangePage accepts, so a refusal leaves the history
      // unchanged.
      if (ChangePage(nextPage, +1))
      {
        _stack.Push(prev as UserControl);
      }
    }

    public void PrevPage()
    {
      // An empty stack means there is nothing to go back to.
      object lastPage = (_stack.Count > 0) ? _stack.Pop() : null;
      if (lastPage == null)
        return;

      if (!ChangePage(lastPage, -1))
      {
        // Problem, eg. AboutToLeave == false
        _stack.Push(lastPage as UserControl);
      }
    }

    /// <summary>
    /// The page currently shown. ChangePage sets it as soon as the slide starts, before the old
    /// page is removed.
    /// </summary>
    Control _current;

    /// <summary>
    /// Maps animation progress a to a position between v1 and v2 along an ease-in, ease-out curve.
    /// </summary>
    class Blend
    {
      float v1, v2;

      public Blend(float v1, float v2)
      { this.v1 = v1; this.v2 = v2;  }

      public float this[float a]
      {
        get
        {
          // Progress above 1 is clamped, so the result stops exactly at v2.
          if (a > +1) a = 1.0f;

          // This is smoothstep, 3a²-2a³: a = 0.25 gives 0.15625 and a = 0.5 gives 0.5, so motion
          // is slowest at both ends.
          a = (3.0f - 2.0f * a) * a * a;

          if(a < +1)
            return v2 * a + v1 * (1 - a);

          return v2;

        }
      }

    }

    // Dir: -1 (PrevPage) / +1 (NextPage)
    public bool ChangePage(object nextPage, int dir)
    {
      // A refusing AboutToLeave aborts before any control is touched, and returning false tells
      // callers to leave the stack alone.
      Control current = _current;

      IUIPage uiPageCurrent = (current as IUIPage);

      if (uiPageCurrent != null)
      {
        if (!uiPageCurrent.AboutToLeave(dir))
          return false;
      }

      // On the first call there is no page to slide out, so an empty UserControl stands in as the
      // outgoing control.
      if (current == null)
        current = new UserControl();

      Control next = (nextPage as Control);
      next.Size = _panel.Size;
      next.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _panel.Controls.Add(next);
      // The incoming page starts just right of the panel for Next or just left of it for Prev, and
      // the outgoing page leaves on the opposite side.
      next.Location = (dir == +1) ? new Point(_panel.Width, 0) : new Point(-next.Width, 0);
      _current = next;

      System.Windows.Forms.Timer ti = new System.Windows.Forms.Timer();

      var blendNext = new Blend(next.Location.X, 0);
      var blendPrev = new Blend(current.Location.X, (dir == 1) ? -current.Width : _panel.Width);

      // Progress comes from elapsed time, not from the tick count: a = ms × 0.003 reaches 1 after
      // about 333 ms.
      var sw = Stopwatch.StartNew();

      ti.Interval = 10;
      ti.Tick += (object sender, EventArgs args) =>
      {
        float a = sw.ElapsedMilliseconds * 0.003f;

        // On the last frame the timer stops, the old page is removed and the buttons are set.
        // JustEntered runs later via Enqueue, followed by another button refresh.
        if (a >= 1.0)
        {
          ti.Stop();
          _panel.Controls.Remove(current);
          _btnNext.Enabled = ((_current as IUIPage).NextPage != null);
          _btnPrev.Enabled = (_stack.Count > 0);

          var uiPageNew = (next as IUIPage);

          if (uiPageNew != null)
          {
            Enqueue(delegate
            {
              uiPageNew.JustEntered();
              _btnNext.Enabled = ((_current as IUIPage).NextPage != null);
              _btnPrev.Enabled = (_stack.Count > 0);
            });
          }
        }


        // This also runs on the final tick, with a clamped to 1, which puts the new page exactly
        // at x = 0.
        next.Location = new Point((int)blendNext[a], 0);
        current.Location = new Point((int)blendPrev[a], 0);

      };
      ti.Start();

      // Returns true as soon as the slide starts; the animation and JustEntered complete
      // afterwards.
      return true;
    }

    public void UpdateFlow()
    {
      _btnNext.Enabled = ((_current as IUIPage).NextPage != null);
      _btnPrev.Enabled = (_stack.Count > 0);
    }

    /// <summary>
    /// Passes the action to ThreadUtils.InvokeAsync, whose callback posts it with BeginInvoke, so
    /// it runs on the form's thread after the current handler returns.
    /// </summary>
    void Enqueue(MethodInvoker mi)
    {
      ThreadUtils.InvokeAsync(() => {
        BeginInvoke(mi);
      });
    }

    private void _btnNext_Click(object sender, EventArgs e)
    {
      Enqueue(delegate {
        NextPage();
      });
    }

    private void _btnPrev_Click(object sender, EventArgs e)
    {
      Enqueue(delegate {
        PrevPage();
      });
    }

    private void _btnAbout_Click(object sender, EventArgs e)
    {
      AboutForm about = new AboutForm();
      // The version is drawn onto a new Bitmap made from the About image, not onto the resource
      // itself. The form and the bitmap are disposed after the modal dialog closes.
      Bitmap b = new Bitmap(FWUUI.Properties.Resources.Img_About);

      using (Graphics g = Graphics.FromImage(b))
      using (Pen pen = new Pen(Color.FromArgb(240, 240, 240)))
      using (Brush brush = pen.Brush)
      {

       string ver = "ver " + Assembly.GetEntryAssembly().GetName().Version.ToString();

       g.DrawString(ver, Font, brush, 180, 350);
      }
      about.Bitmap = b;
      about.ShowDialog();
      about.Dispose();
      b.Dispose();
    }

    protected override void OnDeviceArrival(string port)
    {
      base.OnDeviceArrival(port);
      // Detection reruns only while the detect page is showing.
      if (_current is UIPageDetect)
      {
        ThreadUtils.InvokeContextAsync(() => {
          UIPageDetect.Instance.Detect(true);
        });
      }

    }

    protected override void OnDeviceRemoval(string port)
    {
      base.OnDeviceRemoval(port);
      if (_current is UIPageDetect)
      {
        ThreadUtils.InvokeContextAsync(() => {
          UIPageDetect.Instance.Detect(true);
        });
      }
    }
    
  }

}
