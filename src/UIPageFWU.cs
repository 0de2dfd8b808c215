/*
 * Checks the chosen serial port and firmware binary, then runs either a quick update check or a
 * full firmware update on a worker thread. Each button click validates its sources, disables both
 * buttons and starts RunUpdate off the UI thread. RunUpdate opens a HandsetDriver on the port,
 * reports handset details and hands over to PerformUpdate, which drives DeviceUpdater in up to two
 * stages. Updater events arrive on the worker thread and reach the controls through the
 * Invoke-based property setters. RunUpdate's finally block disposes the driver and re-enables the
 * buttons.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Melvinor;
using Melvinor.Devices;
using Melvinor.Protocols.AT.Struct;
using Melvinor.Threading;
using Melvinor.Diagnostics;
using Melvinor.IO;

namespace FWUUI {
    public partial class UIPageFWU : UserControl, IUIPage {
        private static Logger log = new Logger("FWU");

        /// <summary>
        /// Set by each constructor call, so Instance returns the most recently built page.
        /// </summary>
        private static UIPageFWU _instance;
        /// <summary>
        /// Printers write to _lv in their own colour and style: black info, bold red errors, bold
        /// blue milestones and bold orange warnings.
        /// </summary>
        private UILines.Printer pInfo, pError, pImportant, pWarn;
        
        private UIPagePort _portSource;
        private UIPageFirmwareInfo _binSource;
        private int _binRequiredCount = 0, _binUploadedCount = 0;

        /// <summary>
        /// Only stored and returned through NextPage; nothing else in this class reads it.
        /// </summary>
        private object _next;
        
        public static UIPageFWU Instance {
            get { return _instance; }
        }

        /// <summary>
        /// The progress bar stays disabled and the upload map stays hidden until a run starts.
        /// </summary>
        public UIPageFWU() {
            InitializeComponent();
            
            _map.Reset();

            _progress.Enabled = false;

            _instance = this;
            pInfo = _lv.GetPrinter(Color.Black);
            pError = _lv.GetPrinter(Color.Red, FontStyle.Bold);
            pImportant = _lv.GetPrinter(Color.Blue, FontStyle.Bold);
            pWarn = _lv.GetPrinter(Color.DarkOrange, FontStyle.Bold);

            _map.Visible = false;
        }

        /// <summary>
        /// Clears the designer's placeholder "100%" so the label is empty before the first run.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            _percent.Text = "";
        }

        public UIPagePort PortSource {
            set { _portSource = value; }
        }

        public UIPageFirmwareInfo BinarySource {
            set { _binSource = value; }
        }

        /// <summary>
        /// Checks run in order: port, binary, then CRC, and the first failure prints an error and
        /// returns false. A CRC failure passes only if Ctrl is held when the check runs. That works
        /// because the check runs inside the click handler on the UI thread.
        /// </summary>
        private bool ValidateSource() {
            if (_portSource == null || string.IsNullOrEmpty(_portSource.PortName)) {
                pError.Print("*** ERRR: Port source is not set! Go back!");
                return false;
            }
            if (_binSource == null || _binSource.FirmwareBinary == null) {
                pError.Print("*** ERRR: Binary source is not set! Go back!");
                return false;
            }
            if(!_binSource.FirmwareInfo.IsValid) {
                pError.Print("*** ERRR: Firmware CRC error! Go back and choose another file!");
                if(Control.ModifierKeys != Keys.Control) {
                    pError.Print("*** ERRR: If you really want to FWU with this binary - hold [CTRL] and click FWU button again!");
                    return false;
                } else {
                    pError.Print("*** ERRR: Forcing FWU with broken binary on your own RISK!");
                }
            }
            return true;
        }
        /// <summary>
        /// Runs on the worker thread started by the click handlers, so every control change goes
        /// through Invoke.
        /// </summary>
        private void RunUpdate(bool quc) {
            _binUploadedCount = 0;
            Invoke((MethodInvoker)delegate {
                _map.Reset();
                _progress.Enabled = true;
                _progress.Value = 0;
                _percent.Text = "0%";
            });

            var fw = _binSource.FirmwareBinary;
            var hd = new HandsetDriver(new SerialPortLinkProvider(this._portSource.PortName, false));
            try {
                Stopwatch sw = Stopwatch.StartNew();
                hd.InvokeAT("ATZ");
                hd.InvokeAT("AT^HSMM?");
                var handset = new Handset(hd);
                pInfo.Print("Handset: {0}", handset.Caps.ProductName);

                string fwi_crnt = handset.Caps.FirmwareVersion.ToString();
                pInfo.Print("Handset's Firmware: {0}", fwi_crnt);

                hd.InvokeAT("AT^HSMM?");                    

                // Only the part before the first dot is compared, so "12.3.4" and "12.9" match and
                // "11.0" would only print a warning. The PC side is read from
                // UIPageFirmwareInfo.Instance, not from _binSource.
                string fw_target = fwi_crnt.Split(new char[] { '.' })[0];
                string fw_compare = UIPageFirmwareInfo.Instance.FirmwareInfo.Version.ToString().Split(new char[] { '.' })[0];
                if(fw_target != fw_compare) {
                    pWarn.Print("*** WARN: Target differs: hs({0}) != pc({1})!", fw_target, fw_compare);
                }
                // If the connection value is not a ConnectionInterface, the cast gives null and
                // the property access throws. The catch turns this into a warning, so the update
                // still goes ahead.
                try {
                    var conn = handset.Caps.Connection.Value as ConnectionInterface;
                    pInfo.Print("Mode: {0} @ {1}", conn.Interface, conn.State);
                    if(conn.Interface != ConnectionInterface.InterfaceEnum.T205_USB) {
                        pWarn.Print("*** WARN: device should be connected via USB!");
                    }
                } catch(Exception exc) {
                    pWarn.Print("*** WARN: device may not support FWU ({0})", exc.Message);
                }

                PerformUpdate(hd, fw, quc);

                sw.Stop();

                Invoke((MethodInvoker)delegate {
                    _progress.Enabled = false;
                    _progress.Value = 100;
                    _percent.Text = "100%";
                });

                pImportant.Print("{0} Finished! {1}ms", quc ? "Quick Update Check" : "Firmware Update", sw.ElapsedMilliseconds);

                // After a full update, the FirmwareVersion LiveValue is printed and shown in a
                // message box. The box is posted with BeginInvoke, so the worker thread does not
                // wait for it to be closed.
                hd.InvokeAT("ATZ");                  
                if(!quc) {
                    string fwi = handset.Caps.FirmwareVersion.LiveValue.ToString();
                    pInfo.Print("Handset's Firmware: {0}", fwi);
                    UiInvokeAsync(delegate {
                        MessageBox.Show(this, string.Format("Finished!\nCurrent FW: {0}", fwi), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    });
                }
            } catch(Exception exc) {
                pError.Print("*** ERRR: Exception occurs: {0}", exc.Message);
            } finally {
                // Runs after success or exception, so the buttons that the click handler disabled
                // are enabled again.
                if(hd != null)
                    hd.Dispose();
                Invoke((MethodInvoker)delegate {
                    _btnFWU.Enabled = _btnQUC.Enabled = true;
                    _progress.Enabled = false;
                });
                pImportant.Print("Finished!");
            }
        }
        /// <summary>
        /// Stage 0 is skipped when the connection state is ReadyToAttach: a full update goes
        /// straight to stage 1, and a quick check stops with result NotRequired. After each updater
        /// run the loop ends for a quick check, or when a NotRequired status has cleared quc. So a
        /// full update reaches stage 1 only if stage 0 never reported NotRequired.
        /// </summary>
        private void PerformUpdate(HandsetDriver hd, byte[] fw, bool quc_only) {
            long sent = 0, total = fw.Length;
            FWUR result = FWUR.NotRequired;
            // Cleared by a NotRequired status, which stops a full update from going on to stage 1.
            bool quc = true;

            for(int stage = 0; stage < 2; ++stage) {
                int lastPercent = -1;
                

                if(stage == 0) {
                    var handset = new Handset(hd);
                    ConnectionInterface conn = handset.Caps.Connection.Value as ConnectionInterface;
                    if(conn.State == ConnectionInterface.StateEnum.ReadyToAttach) {
                        if(!quc_only)
                            continue;
                        else
                            break;
                    }
                }

                var updater = new DeviceUpdater(hd, fw);
                updater.NtDeviceStatus += delegate(object sender, DeviceUpdater.DeviceStatusEventArgs e) {
                    pInfo.Print("FWU.DeviceStatus: {0}:{1}", e.Value, e.Payload);
                    switch(e.Value) {
                        case DeviceUpdater.DeviceStatus.CheckingFile: {
                                Status = "" + e.Value;
                                ProgressStyle = ProgressBarStyle.Continuous;
                                break;
                            }
                        case DeviceUpdater.DeviceStatus.Flashing: {
                                Status = "" + e.Value;
                                ProgressStyle = ProgressBarStyle.Marquee;
                                break;
                            }
                    }
                };
                updater.NtUpdateStatus += delegate(object sender, DeviceUpdater.UpdateStatusEventArgs e) {
                    pInfo.Print("FWU.UpdateStatus: {0}:{1}", e.Value, e.Payload);
                    // Payload 1 gives "Wrong interface", and payload 7 gives "UNKNOW_ERROR = 7";
                    // the text is printed only for Failed.
                    string[] codes = new string[] { "CRC error", "Wrong interface", "Transmit eror" };
                    string ecode = e.Payload >= 0 && e.Payload < codes.Length ? codes[e.Payload] : "UNKNOW_ERROR = " + e.Payload;
                    switch(e.Value) {
                        case DeviceUpdater.UpdateStatus.Progress: {
                                // The payload becomes the denominator for the percentage below. In
                                // a quick check, any Progress report already counts as a performed
                                // check.
                                total = e.Payload;
                                if(quc_only) {
                                    result = FWUR.Performed;
                                }
                                break;
                            }
                        case DeviceUpdater.UpdateStatus.Finished: {
                                Status = "" + e.Value;
                                result = FWUR.Performed;
                                break;
                            }
                        case DeviceUpdater.UpdateStatus.NotRequired: {
                                quc = false;
                                break;
                            }
                        case DeviceUpdater.UpdateStatus.Failed: {
                                pError.Print(" => {0}", ecode);
                                result = FWUR.Failed;
                                break;
                            }
                    }
                };
                updater.NtUploadProgress += delegate(object sender, DeviceUpdater.UploadProgressEventArgs e) {
                    // Maps the chunk to a span of the binary in percent. Offset 500 and size 250
                    // of a 1000-byte binary mark 50 to 75, clamped to 0..100.
                    int pbStart = Math.Max(Math.Min((e.Offset * 100) / fw.Length, 100), 0);
                    int pbEnd = Math.Max(Math.Min(((e.Offset + e.Size) * 100) / fw.Length, 100), 0);
                    _map.Notify(pbStart, pbEnd);
                    // sent is declared outside the stage loop, so bytes from both stages add up.
                    sent += e.Size;
                    // 100L keeps the product in long. With sent 5000 and total 20000 this gives
                    // 25. A total of zero or less shows 0 instead of dividing by zero, and a count
                    // past the total shows 100.
                    int cur = (int)Math.Min((total > 0) ? (100L * sent / total) : 0, 100);
                    if(cur != lastPercent) {
                        ProgressValue = cur;
                        ProgressText = "" + cur + "%";
                    }
                };
                // The first argument is true only in stage 1.
                updater.PerformUpdate(stage == 1, null);
                
                if(!quc || quc_only) {
                    break;
                }
            }
            // Result stays NotRequired unless Finished, Failed or, for a quick check, Progress set
            // it. A later event overwrites an earlier one.
            switch(result) {
                case FWUR.Performed:
                    pInfo.Print(quc_only ? "QUC Performed OK!" : "FWU Performed OK!");
                    break;
                case FWUR.NotRequired:
                    pWarn.Print("FWU NotRequired.");
                    break;
                case FWUR.Failed:
                    pError.Print("ERROR!");
                    break;
            }
        }

        /// <summary>
        /// Blocks the worker until the UI thread has run the delegate; UiInvokeAsync below only
        /// posts it.
        /// </summary>
        void UiInvoke(MethodInvoker mi) {
            this.Invoke(mi);
        }
        void UiInvokeAsync(MethodInvoker mi) {
            this.BeginInvoke(mi);
        }
        ProgressBarStyle ProgressStyle {
            set {
                UiInvoke(delegate {
                    _progress.Style = value;
                });
            }
        }
        /// <summary>
        /// The value is discarded; assignments in the event handlers have no effect.
        /// </summary>
        string Status {
            set {
            }
        }
        string ProgressText {
            set {
                UiInvoke(delegate {
                    _percent.Text = value;
                });
            }
        }
        int ProgressValue {
            set {
                UiInvoke(delegate{
                    _progress.Value = value;
                });
            }
        }

        /// <summary>
        /// Outcome of PerformUpdate, used only to choose the final log line.
        /// </summary>
        enum FWUR {
            NotRequired = 0,
            Performed = 1,
            Failed = 2,
        }

        /// <summary>
        /// Validation and disabling the buttons happen on the UI thread before the worker starts,
        /// so a second click cannot start a parallel run.
        /// </summary>
        private void _btnQUC_Click(object sender, EventArgs e) {
            UI.Clear(_lv);
            pImportant.Print("Start Quick Update Check!");

            if(!ValidateSource())
                return;
            _btnFWU.Enabled = _btnQUC.Enabled = false;
            ThreadUtils.InvokeAsync(delegate {
                RunUpdate(true);
            });
        }

        private void _btnFWU_Click(object sender, EventArgs e) {
            UI.Clear(_lv);
            pImportant.Print("Start Firmware Update!");

            if(!ValidateSource())
                return;
            _btnFWU.Enabled = _btnQUC.Enabled = false;
            ThreadUtils.InvokeAsync(delegate {
                RunUpdate(false);
            });
        }

        /// <summary>
        /// Leaving is always allowed, in either direction, even while an update runs.
        /// </summary>
        public bool AboutToLeave(int dir) {
            return true;
        }

        /// <summary>
        /// Labels come from the Instance singletons of the other pages, not from PortSource or
        /// BinarySource.
        /// </summary>
        public void JustEntered() {            
            _lbSerialPort.Text = UIPagePort.Instance.PortName;
            _lbFWPath.Text = UIPageFirmwareInfo.Instance.FirmwarePath;
            _lbFWInfo.Text = UIPageFirmwareInfo.Instance.FirmwareInfo.ToString();
        }

        /// <summary>
        /// Copies the log lines held in _lv.
        /// </summary>
        public void CopyToClipboard() {
            _lv.CopyToClipboard();
        }

        public object NextPage {
            get { return _next; }
            set { _next = value; }
        }
    }
}
