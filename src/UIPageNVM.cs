/*
 * A page that copies a handset's NVM data between the device and a local .eep file over a serial
 * port. Each button clears the log, asks for a local file, captures the file name and port name,
 * and hands RunFetch or RunPush to ThreadUtils.InvokeAsync. Both actions open a Handset on the
 * port, build the device-side path from the firmware major version and delete any previous file
 * there. Fetch then sends an app-parameter request and downloads the file, while push uploads the
 * file and then sends the request. BegAction and EndAction disable both buttons and switch the
 * progress bar around each run, and all progress and errors go to coloured printers on the log
 * control.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Melvinor.Devices;
using Melvinor.Protocols.Obex;
using Melvinor.Threading;

namespace FWUUI
{
    public partial class UIPageNVM : UserControl, IUIPage
    {
        /// <summary>
        /// Printers onto the log control, one per message kind; they are set in the constructor and
        /// used from both the click handlers and the actions.
        /// </summary>
        private UILines.Printer pInfo, pError, pImportant, pWarn;
        public UIPageNVM()
        {
            InitializeComponent();

            pInfo     = _lv.GetPrinter( Color.Black);
            pError    = _lv.GetPrinter( Color.Red, FontStyle.Bold);
            pImportant= _lv.GetPrinter( Color.Blue, FontStyle.Bold);
            pWarn     = _lv.GetPrinter( Color.DarkOrange, FontStyle.Bold);
        }
        #region IUIPage Interface reps...
        private UIPagePort _portSource;

        /// <summary>
        /// Must be assigned before the page is entered, because JustEntered and both click handlers
        /// read PortName from it and would throw on null.
        /// </summary>
        public UIPagePort PortSource { set { _portSource = value; } }

        /// <summary>
        /// The page never blocks navigation; the direction argument is ignored.
        /// </summary>
        public bool AboutToLeave(int dir)
        {
            return true;
        }
        public void JustEntered()
        {
            _lbSerialPort.Text = _portSource.PortName;
        }

        public void CopyToClipboard()
        {
            _lv.CopyToClipboard();
        }
        /// <summary>
        /// This page has no successor: the getter always returns null and the setter discards its
        /// value.
        /// </summary>
        public Object NextPage
        {
            get { return null; }
            set { }
        }
        #endregion IUIPage

        #region UI Events (button clicks etc.)...
        /// <summary>
        /// Clears the log, asks where to save, and starts the download; on cancel only an abort
        /// message is logged and the device is not touched.
        /// </summary>
        private void _btnFetch_Click(object sender, EventArgs e)
        {
            UI.Clear(_lv);
            pImportant.Print( "Start 'get-nvm'!");
            var vSFD = new SaveFileDialog();
            vSFD.OverwritePrompt = true;
            vSFD.CheckPathExists = true;
            vSFD.DefaultExt = ".eep";
            vSFD.Filter = "NVM files (*.eep)|*.eep|All files (*.*)|*.*||";
            vSFD.Title = "Store NVM .eep...";
            if (vSFD.ShowDialog() == DialogResult.OK)
            {
                // Both values are read here on the UI thread and captured, so the action gets them
                // without touching the dialog or the port page.
                var vLocalFn = vSFD.FileName;
                var vSerialPort = _portSource.PortName;
                ThreadUtils.InvokeAsync(() =>
                                            {
                                                this.RunFetch(vLocalFn, vSerialPort);
                                            });
            }
            else
            {
                pImportant.Print( "User Abort!");
            }
        }
        private void _btnPush_Click(object sender, EventArgs e)
        {
            UI.Clear(_lv);
            pImportant.Print( "Start 'put-nvm'!");
            var vSFD = new OpenFileDialog();
            vSFD.CheckFileExists = true;
            vSFD.CheckPathExists = true;
            vSFD.DefaultExt = ".eep";
            vSFD.Filter = "NVM files (*.eep)|*.eep|All files (*.*)|*.*||";
            vSFD.Multiselect = false;
            vSFD.Title = "Restore NVM .eep...";
            if (vSFD.ShowDialog() == DialogResult.OK)
            {
                var vLocalFn = vSFD.FileName;
                var vSerialPort = _portSource.PortName;
                ThreadUtils.InvokeAsync(() =>
                                            {
                                                this.RunPush(vLocalFn, vSerialPort);
                                            });
            }
            else
            {
                pImportant.Print( "User Abort!");
            }
        }
        #endregion UI Events

        #region Logic: Action Push...
        /// <summary>
        /// Control.Invoke runs the delegate on the UI thread and waits for it, so the buttons are
        /// disabled before the action starts talking to the handset.
        /// </summary>
        private void UiInvoke(MethodInvoker mi)
        {
            this.Invoke(mi);
        }
        private void UiInvokeAsync(MethodInvoker mi)
        {
            this.BeginInvoke(mi);
        }
        private void BegAction()
        {
            UiInvoke(() =>
            {
                _btnFetch.Enabled = _btnPush.Enabled = false;
                _progress.Style = ProgressBarStyle.Marquee;
            });
        }
        private void EndAction()
        {
            UiInvoke(() =>
                         {
                             _btnFetch.Enabled = _btnPush.Enabled = true;
                             _progress.Style = ProgressBarStyle.Continuous;
                         });
        }
        /// <summary>
        /// Uploads the local file to the handset path derived from the firmware version, then sends
        /// the request with value 2 once the upload is done.
        /// </summary>
        private void RunPush(string fn, string addr)
        {
            var vSW = Stopwatch.StartNew();
            BegAction();
            try
            {
                // The using block disposes the handset whether the steps finish normally or throw.
                using (var vHset = new Handset( addr))
                {
                    var vFwAndVersion = vHset.Caps.FirmwareVersion.ToString();
                    pInfo.Print( "FW: {0}", vFwAndVersion);
                    var vNvmDataRoot = "/Nvm Data/";
                    var vFwMajor = vFwAndVersion.Split('.')[0];
                    // Worked example: a version string "0123.45" splits to "0123", and trimming
                    // the leading zero gives "123", so the path is "/Nvm Data/123.eep".
                    var vNvmDataFn = vNvmDataRoot + vFwMajor.TrimStart('0') + ".eep";
                    pInfo.Print( "NVM Data path: {0}", vNvmDataFn);

                    pInfo.Print( ".safeDelete previous nvm file");
                    // Any exception from deleting the old file is swallowed, so a missing file or
                    // a failed delete never stops the upload.
                    try
                    {
                        vHset.FileSystem.DelFile( vNvmDataFn);
                    }
                    catch (Exception)
                    {  }

                    // The whole file is read into memory and sent in one PutFile call; a missing
                    // or unreadable file throws here and is logged by the catch below.
                    var vBuf = File.ReadAllBytes(fn);
                    pInfo.Print( ".send: {0} bytes", vBuf.Length);
                    vHset.FileSystem.PutFile( vNvmDataFn, vBuf);
                    pInfo.Print( ".nvmReqApply...");
                    // The request carries one app-parameter header with id 0x33 and value 2; fetch
                    // uses the same id with value 1.
                    var vReq = new Request( 3);
                    byte id = 0x33;
                    byte val = 0x02;
                    vReq.Headers.Add( Header.AppParamsID.CreateHeader( id, val));
                    var vCmd = new DeviceCommandObex( vReq);
                    vHset.Driver.Invoke( vCmd);
                    pInfo.Print( ".closing...");
                }
            }
            catch (Exception e)
            {
                pError.Print( "Exception: '{0}'", e);
            }
            // Runs after the catch, so the buttons come back and the elapsed time is logged even
            // when the push failed.
            EndAction();
            pImportant.Print( "'put-nvm' finished! {0}ms", vSW.ElapsedMilliseconds);
        }

        #endregion

        #region Logic: Action Fetch...
        /// <summary>
        /// Same steps as RunPush in a different order: delete, send the request with value 1, then
        /// download that same path into the chosen file.
        /// </summary>
        private void RunFetch(string fn, string addr)
        {
            var vSW = Stopwatch.StartNew();
            BegAction();
            try
            {
                using (var vHset = new Handset( addr))
                {
                    var vFwAndVersion = vHset.Caps.FirmwareVersion.ToString();
                    pInfo.Print( "FW: {0}", vFwAndVersion);
                    var vNvmDataRoot = "/Nvm Data/";
                    var vFwMajor = vFwAndVersion.Split('.')[0];
                    var vNvmDataFn = vNvmDataRoot + vFwMajor.TrimStart('0') + ".eep";
                    pInfo.Print( "NVM Data path: {0}", vNvmDataFn);

                    pInfo.Print( ".safeDelete previous nvm file");
                    try
                    {
                        vHset.FileSystem.DelFile( vNvmDataFn);
                    }
                    catch (Exception)
                    {  }
                    pInfo.Print( ".nvmReqCreate...");
                    var vReq = new Request( 3);
                    byte id = 0x33;
                    byte val = 1;
                    vReq.Headers.Add( Header.AppParamsID.CreateHeader(id, val));
                    var vCmd = new DeviceCommandObex( vReq);
                    // The file is fetched only after this command returns, from the path that was
                    // deleted just above.
                    vHset.Driver.Invoke( vCmd);
                    pInfo.Print( ".fetch: {0}", vNvmDataFn);
                    var vBuf = vHset.FileSystem.GetFile( vNvmDataFn);
                    // WriteAllBytes replaces the chosen file; the save dialog already asked before
                    // overwriting an existing one.
                    File.WriteAllBytes( fn, vBuf);

                    pInfo.Print( ".closing...");
                }
            }
            catch (Exception e)
            {
                pError.Print( "Exception: '{0}'", e);
            }
            // Like the push, this runs even after a caught exception, so the page never stays
            // locked.
            EndAction();
            pImportant.Print( "'get-nvm' finished! {0}ms", vSW.ElapsedMilliseconds);
        }
        #endregion
    }
}
