/*
 * Backs up a handset to an XML file on the PC and restores one, over the serial port named by
 * PortSource. The button handlers run on the UI thread. Each clears the log and the shared
 * HandsetBackup, copies the three checkbox choices into HandsetBackup, asks for a folder or file,
 * and hands RunFetch or RunPush to ThreadUtils.InvokeAsync. The workers open a Handset on the
 * port, move file-system entries and the settings/lists image through HandsetBackup, and report
 * each step through the colored printers. BegAction and EndAction lock and unlock the page through
 * Invoke, so the worker thread can call them; every early return in the workers reaches EndAction
 * directly or through HsImgHandleFail or HsImgHandleXmlFail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Melvinor.UI;
using System.Windows.Forms;
using System.IO;
using Melvinor.Protocols.AT.ResponseParser;
using Melvinor.Threading;
using Melvinor.Devices;
using Melvinor.Text;
using System.Xml;

namespace FWUUI
{
    public partial class UIPageDump : UserControl, IUIPage
    {
        /// <summary>
        /// Printers onto the log control _lv, one per message kind, each with its own color and
        /// font style. They are created in the constructor after InitializeComponent, because _lv
        /// does not exist before then.
        /// </summary>
        UILines.Printer pInfo;
        UILines.Printer pError;
        UILines.Printer pImportant;
        UILines.Printer pWarn;

        /// <summary>
        /// Created on first access and then reused for every later fetch or push. Each click
        /// handler calls Clear on it rather than making a new instance. The click handler fills it
        /// and the background worker reads it, so it carries state across threads.
        /// </summary>
        private HandsetBackup _handsetBackup;
        public HandsetBackup HandsetBackup {
            get { return _handsetBackup ?? (_handsetBackup = new HandsetBackup()); }
        }
        /// <summary>
        /// Must be assigned before JustEntered runs or a button is clicked, because both read
        /// PortName from it without a null check.
        /// </summary>
        public UIPagePort PortSource;

        public UIPageDump() {
            InitializeComponent();
            pInfo = this._lv.GetPrinter(Color.Black);
            pError = this._lv.GetPrinter(Color.Red, FontStyle.Bold);
            pImportant = this._lv.GetPrinter(Color.Blue, FontStyle.Bold);
            pWarn = this._lv.GetPrinter(Color.DarkOrange, FontStyle.Bold);
            // The "do not disconnect" warning stays hidden until BegAction shows it for the length
            // of a transfer.
            label1.Visible = false;
        }

        /// <summary>
        /// Leaving the page is always allowed, and the direction argument is not looked at.
        /// </summary>
        public bool AboutToLeave(int dir) { return true; }
        /// <summary>
        /// Refreshes the port label each time the page is shown, so a port changed on another page
        /// shows up here.
        /// </summary>
        public void JustEntered() { this._lbSerialPort.Text = PortSource.PortName; }

        public void CopyToClipboard() { this._lv.CopyToClipboard(); }

        /// <summary>
        /// This page never names a following page: the getter returns null and the setter discards
        /// the value.
        /// </summary>
        public object NextPage {
            get { return null; }
            set { }
        }

        #region HS image methods
        /// <summary>
        /// Common exit for a failed AT exchange. It prints a fixed message, disconnects the driver
        /// and re-enables the page through EndAction, so the caller only has to stop its own work.
        /// </summary>
        private void HsImgHandleFail(HandsetDriver hd, Exception ex)
        {
            pError.Print("AT-Command cannot be parsed");
            hd.Disconnect();
            EndAction();
        }

        /// <summary>
        /// Same exit as HsImgHandleFail, used when the received or loaded XML cannot be handled
        /// instead of an AT response.
        /// </summary>
        private void HsImgHandleXmlFail(HandsetDriver hd)
        {
            pError.Print("Xml file cannot be parsed");
            hd.Disconnect();
            EndAction();
        }
        #endregion

        /// <summary>
        /// Starts a backup. The log and HandsetBackup are cleared before the dialog opens, so a
        /// cancelled dialog still leaves them empty. The checkbox flags are copied only when the
        /// user confirms a folder.
        /// </summary>
        private void _btnFetch_Click(object sender, EventArgs e) {
            HandsetBackup.Clear();
            UI.Clear(_lv);

            pImportant.Print("Start 'get-dump'!");

            var fd = new FolderBrowserDialog();
            fd.Description = "Store Dump " + HandsetBackup.HS_IMG_FD_EXT + "...";
            if (DialogResult.OK ==  fd.ShowDialog()) {
                // The port name is read here on the UI thread and passed to the worker as a
                // string, so the worker never touches PortSource.
                var port = PortSource.PortName;

                HandsetBackup.bImageSettings = _chbImageSettings.Checked;
                HandsetBackup.bImageFiles = _chbImageFiles.Checked;
                HandsetBackup.bImageLists = _chbImageLists.Checked;

                // The checkbox state now lives in HandsetBackup, so the worker does not read the
                // controls. BegAction inside RunFetch locks them for the duration.
                ThreadUtils.InvokeAsync(() => RunFetch(fd.SelectedPath, port));
            } else {
                pImportant.Print("User Abort!");
            }
        }


        /// <summary>
        /// Starts a restore. Unlike fetch, the flags are copied before the dialog opens. The chosen
        /// file is read, parsed as XML and split on the UI thread, and the worker starts only after
        /// all three steps succeed.
        /// </summary>
        private void _btnPush_Click(object sender, EventArgs e)
        {
            HandsetBackup.Clear();
            UI.Clear(_lv);

            pImportant.Print("Start 'put-Dump'!");

            HandsetBackup.bImageSettings = _chbImageSettings.Checked;
            HandsetBackup.bImageFiles = _chbImageFiles.Checked;
            HandsetBackup.bImageLists = _chbImageLists.Checked;

            var fd = new OpenFileDialog();
            fd.InitialDirectory = HandsetBackup.HS_IMG_VIEW_STARTING_FOLDER;
            fd.CheckFileExists = true;
            fd.CheckPathExists = true;
            fd.DefaultExt = HandsetBackup.HS_IMG_FD_EXT;
            fd.Filter = HandsetBackup.HS_IMG_FD_FILTER;
            fd.Multiselect = false;
            fd.Title = "Restore Dump " + HandsetBackup.HS_IMG_FD_EXT + "...";
            fd.FilterIndex = 0;
            fd.RestoreDirectory = true;

            if (DialogResult.OK ==  fd.ShowDialog())
            {
                string fn = fd.FileName;
                var port = PortSource.PortName;

                // Read file and check if is XML
                Stream stream;
                // Any failure to open or read the file is logged and ends the handler. BegAction
                // has not run yet, so there is nothing to re-enable.
                try
                {
                    // Opens the chosen file and returns a Stream
                    stream = fd.OpenFile();

                    HandsetBackup.ReadFileContentToString(stream);
                }
                catch (Exception ex)
                {
                    pError.Print("Exception: '{0}'", ex);
                    pError.Print("File cannot be read");
                    return;
                }

                // File is XML so load it to var
                if(!HandsetBackup.LoadFileStringToXml())
                {
                    // A file that does not load as XML ends the handler without starting the
                    // worker and without printing anything here.
                    return;
                }

                // Handset image prepare - divide settings and lists node
                HandsetBackup.PrepareSettingsLists();

                // RunPush uses fn only to log the path. The data it sends is already held in
                // HandsetBackup from the steps above.
                ThreadUtils.InvokeAsync(() => RunPush(fn, port));
            } else {
                pImportant.Print("User Abort!");
            }
        }


        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has run the delegate. Because
        /// BegAction uses it, the controls are locked before the worker sends anything to the
        /// device.
        /// </summary>
        void UiInvoke(MethodInvoker mi) { Invoke(mi); }
        void UiInvokeAsync(MethodInvoker mi) { BeginInvoke(mi); }

        /// <summary>
        /// Locks the page for a transfer. It disables both buttons and all three checkboxes, shows
        /// the warning label and switches the progress bar to marquee.
        /// </summary>
        void BegAction() {
            UiInvoke(() => {
                _btnFetch.Enabled = _btnPush.Enabled = false;
                this._chbImageFiles.Enabled = this._chbImageSettings.Enabled = this._chbImageLists.Enabled = false;
                this.label1.Visible = true;
                this._progress.Style = ProgressBarStyle.Marquee;
            });
        }
        /// <summary>
        /// Undoes BegAction: controls are re-enabled, the warning is hidden and the bar goes back
        /// to continuous style. Calling it again only sets the same values.
        /// </summary>
        void EndAction() {
            UiInvoke(() => {
                _btnFetch.Enabled = _btnPush.Enabled = true;
                this._chbImageFiles.Enabled = this._chbImageSettings.Enabled = this._chbImageLists.Enabled = true;
                this.label1.Visible = false;
                this._progress.Style = ProgressBarStyle.Continuous;
            });
        }



        #region RunPush - write content of xml to the device
        /// <summary>
        /// Has two independent parts. The file-system part runs when ffsSection is non-empty and
        /// its FID/CRC check passes. The settings/lists part runs when settingsLists is non-empty,
        /// and it indicates the transfer, sends the data length, sends every packet and then polls
        /// status lines until the handset reports completion. If both parts are skipped, the run
        /// still prints success.
        /// </summary>
        void RunPush(string fn, string addr)
        {
            Stopwatch t = Stopwatch.StartNew();
            BegAction();
            try
            {
                // The using block disposes the Handset on every exit, including the early returns
                // below.
                using (var dev = new Handset(addr))
                {
                    pInfo.Print("FW: {0}",dev.Caps.FirmwareVersion.ToString());
                    pInfo.Print("Dump Data path: {0}", fn);
                    // The supported features are set from the string the device itself reports
                    // before the FID is read. featureFid is then compared against the FID stored
                    // in the dump.
                    dev.Caps.SetSupportedFeatures(dev.Caps.SupportedFeatures.ToString());
                    var featureFid = dev.Caps.GetFeatureFID();

                    // ---------------------------------
                    // File system part begin

                    if (!String.IsNullOrEmpty(HandsetBackup.ffsSection) &&
                        HandsetBackup.ValidateAndRemoveFfsFIDAndCrc(featureFid))
                    {
                        // deserialize
                        var xmlSerializer = new XMLSerializator();

                        // Upload file system
                        pInfo.Print("Uploading file system");
                        // Each deserialized entry describes one file. The file's content and
                        // metadata are checked and extracted by the HandsetBackup helpers below.
                        var fsES = xmlSerializer.Deserialize(HandsetBackup.ffsSection);
                        foreach (var fsE in fsES)
                        {
                            var tfsE = fsE;
                            byte[] payload = null;

                            // The helpers take the entry and payload by ref and may replace them.
                            // Only the result matters afterwards: a null payload or an empty
                            // UserPerm marks the entry as corrupted.
                            HandsetBackup.HsImgVerifyFileModifiedDateTime(ref tfsE);
                            HandsetBackup.HsImgVerifyFileSize(ref tfsE);
                            HandsetBackup.HsImgVerifyAndGetFileContentBytes(ref tfsE, ref payload);
                            HandsetBackup.HsImgVerifyFileKind(ref tfsE);
                            HandsetBackup.HsImgVerifyFileFields(ref tfsE);

                            // Any exception for a single file, including the corrupted marker,
                            // ExistsFile or PutFile, only skips that file. The loop then moves on
                            // to the next entry.
                            try
                            {
                                if (payload == null || tfsE.UserPerm == String.Empty)
                                {
                                    throw new Exception("File marked as corrupted");
                                }

                                // The device path joins folder and name with '/'. A file that
                                // already exists on the device is left untouched and never
                                // overwritten.
                                var path = tfsE.Path + "/" + tfsE.Name;
                                if (dev.FileSystem.ExistsFile(path))
                                {
                                    pInfo.Print("File {0} already exist, skipping.", path);
                                    continue;
                                }
                                pInfo.Print("Uploading file {0}", path);
                                dev.FileSystem.PutFile(path, payload);
                            }
                            catch
                            {
                                pImportant.Print("File {0} skipped. Error occured.", tfsE.Name);
                                continue;
                            }

                        }
                    }

                    // File system part end
                    // ---------------------------------

                    // ---------------------------------
                    // Image setting and lists part begin

                    if (!String.IsNullOrEmpty(HandsetBackup.settingsLists))
                    {
                        // The CRC and feature compatibility are checked before any image command
                        // is sent. A failure ends the run here, and the Handset is disposed by the
                        // using block.
                        if(!HandsetBackup.ValidateDumpCrc())
                        {
                            pError.Print("Can't upload image: CRC mismatch");
                            EndAction();
                            return;
                        }

                        if (!HandsetBackup.ValidateFeatures(featureFid))
                        {
                            pError.Print("Can't upload: target device not compatible");
                            EndAction();
                            return;
                        }

                        // r1, r2 and r3 parse the upload, plain and status responses. sr holds the
                        // last raw line read while waiting for results.
                        var r1 = new UploadHsImgResult();
                        var r2 = new Plain();
                        var r3 = new StatusHsImgResult();
                        var sr = String.Empty;
                        var hd = dev.Driver;

                        pInfo.Print("Initialize image upload");
                        pInfo.Print("Sending data to the device...");

                        // Send MakeDataVisible prior to anything else
                        try
                        {
                            // This is the first command of the image upload. If it throws,
                            // HsImgHandleFail disconnects and re-enables the page, and the method
                            // returns.
                            HandsetBackup.HsImgIndicateListTransfer(HandsetBackup, r1, hd);
                            pInfo.Print("Initialize image upload: success");
                        }
                        catch (Exception ex1)
                        {
                            pError.Print("Initialize image upload: fail");
                            HsImgHandleFail(hd, ex1);
                            return;
                        }

                        // The upload data is prepared only after the handset accepted the
                        // transfer. It is prepared before the data-length message and the packet
                        // loop that follow.
                        pInfo.Print("Send basic information about image to HS");
                        // Prepare data we want to send JUST before them are really needed
                        HandsetBackup.HandsetBackupUpload.PrepareImageToUpload(HandsetBackup.settingsLists);

                        // Send SetUploadDataLen
                        try
                        {
                            HandsetBackup.HsImgIndicateDataPacketInfo(HandsetBackup, r2, hd);
                            pInfo.Print("Send basic information about image to HS: success");
                        }
                        catch (Exception ex2)
                        {
                            HsImgHandleFail(hd, ex2);
                            pInfo.Print("Send basic information about image to HS: abort");
                            return;
                        }

                        // Send (set up) & Verify (get and validate) all (numberOfHsImgPackets) packets
                        pInfo.Print("Send data package to HS");
                        // Packets are sent from the highest index down to 0. Each one is prepared
                        // just before it is sent. For example, with numberOfHsImgPackets = 3 the
                        // indices are 2, 1, 0; with 0 the loop body never runs.
                        for (int processed = HandsetBackup.HandsetBackupUpload.numberOfHsImgPackets - 1; processed >= 0;
                             processed--)
                        {
                            HandsetBackup.HandsetBackupUpload.PrepareImagePacketToUpload(processed);

                            try
                            {
                                HandsetBackup.HsImgIndicateDataPacket(HandsetBackup, r2, hd, processed);
                            }
                            catch (Exception ex)
                            {
                                HsImgHandleFail(hd, ex);
                                pError.Print("Send data package to HS: fail");
                                return;
                            }
                        }

                        // Response "waiting for results"
                        pInfo.Print("Store data on HS");
                        try
                        {
                            // After the last packet, the upload is verified, and then status lines
                            // are polled until the handset reports completion.
                            HandsetBackup.HsImgVerifyUpload(HandsetBackup, r2, hd);

                            // Response "waiting for results"
                            var sw = Stopwatch.StartNew();

                            pInfo.Print("Store data on HS: wait for results");

                            //Wait for results
                            for (;;)
                            {
                                // The check compares the minutes component of the elapsed time
                                // with waitForResultsTimeoutMin. Reaching the limit throws, which
                                // the catch below turns into a failure.
                                if (sw.Elapsed.Minutes >= HandsetBackup.waitForResultsTimeoutMin)
                                {
                                    throw new TimeoutException("Waiting for results timeout reached!");
                                }

                                try
                                {
                                    // A read timeout only logs a waiting line and polls again. Any
                                    // other exception leaves the loop through the catch below.
                                    sr = hd.AT.ReadLine();
                                }
                                catch (TimeoutException)
                                {
                                    pInfo.Print("Waiting for results from HS...");
                                    continue;
                                }

                                // Each line read is parsed as a status. The loop ends once
                                // UploadResultComplete is set; until then a progress line with the
                                // stored and to-store counts is printed.
                                var sp = r3.Parse(sr) as Melvinor.Protocols.AT.Struct.StatusHsImgResult;

                                pInfo.Print("Store data on HS: {0}", sp.ToString());

                                if (sp.UploadResultComplete)
                                    break;

                                pInfo.Print("{0}: {1} out of {2} item(s) stored", sp.Name, sp.Stored, sp.ToStore);
                            }
                        }
                        catch (Exception ex)
                        {
                            HsImgHandleFail(hd, ex);
                            pError.Print("Store data on HS: fail");
                            return;
                        }
                    }

                    // Image setting and lists part end
                    // ---------------------------------
                    pImportant.Print("HS image upload: success");
                    // This is reached after both parts, including the case where both were skipped
                    // because ffsSection and settingsLists were empty.
                    pImportant.Print("Operation success.");
                    dev.Driver.Disconnect();
                    EndAction();
                    pInfo.Print(".closing...");
                }
            }
            catch (Exception ex)
            {
                // This catches failures outside the inner handlers, such as opening the Handset on
                // the port. The method then falls through to EndAction and the timing line.
                pError.Print("Exception: '{0}'", ex);
            }
            EndAction();
            // The elapsed time counts from the start of the worker, including BegAction.
            pImportant.Print("'put-dump' finished! {0}ms", t.ElapsedMilliseconds);
        }
        #endregion

        #region RunFetch - read content and save it to xml
        /// <summary>
        /// Collects the checked parts from the handset and writes them as one file. The file-system
        /// part is collected into ffsSection when bImageFiles is set. The settings/lists image is
        /// downloaded when either of its flags is set. Both parts are then turned into XML nodes,
        /// merged and written through XORSeqBufferedWriter to a name built from the product,
        /// serial, part codes and local time.
        /// </summary>
        void RunFetch(string folder, string addr) {
            Stopwatch t = Stopwatch.StartNew();
            BegAction();
            try {
                using (var dev = new Handset(addr)) {
                    // Entries from all folders are gathered here first and serialized together
                    // once the loop ends.
                    var fsXmlEntries = new List<FilesystemEntry>();

                    var ver = dev.Caps.FirmwareVersion.ToString();
                    dev.Caps.SetSupportedFeatures(dev.Caps.SupportedFeatures.ToString());

                    pInfo.Print("FW: {0}",ver);
                    pInfo.Print("Dump Data folder: {0}",folder);

                    // ---------------------------------
                    // File system part begin
                    if (HandsetBackup.bImageFiles)
                    {
                        // Get files and serialize them during calculation
                        HandsetBackup.CollectNodes();
                        // The folders come from the top-level nodes of the tree built by
                        // CollectNodes. Each node's FullPath is used as the device folder path.
                        foreach (TreeNode node in HandsetBackup.TreeView.Nodes)
                        {
                            var path = node.FullPath;
                            pInfo.Print("Entering directory {0} ", path);
                            var files = dev.FileSystem.GetFolder(path);
                            pInfo.Print("Number of files: {0}", files.Count);
                            foreach (var file in files)
                            {
                                pInfo.Print("Fetching file {0}", file.Name);
                                // HandsetBackup builds each entry from the device and the folder
                                // path. Content is read while the list is being filled.
                                var fsXmlEntry = HandsetBackup.HsImgPrepareFilesystemEntry(dev, file, path);
                                fsXmlEntries.Add(fsXmlEntry);
                            }
                        }

                        // serialize
                        var featureFidHex = ByteTools.ToHexStringNoPrefix(ByteTools.Join(
                            dev.Caps.GetFeatureFIDLength(), dev.Caps.GetFeatureFID()));
                        // Next to the serialized section, HandsetBackup stores featureFidHex,
                        // which is the FID length joined with the FID bytes as one hex string.
                        // RunPush later checks it with ValidateAndRemoveFfsFIDAndCrc against the
                        // target's FID.
                        HandsetBackup.ffsSection = XMLSerializator.Serialize(fsXmlEntries);
                        HandsetBackup.AddFilesystemEntriesFIDAndCrc(featureFidHex);
                    }
                    else
                    {
                        // This is set to null rather than empty because the FFS parsing step
                        // further down runs only when ffsSection is not null.
                        HandsetBackup.ffsSection = null;
                    }

                    // File system part end
                    // ---------------------------------

                    // ---------------------------------
                    // Image setting and lists part begin
                    {
                        var r = new DownloadHsImgResult();
                        var hd = dev.Driver;

                        // One image transfer is requested whenever either settings or lists is
                        // checked. If neither is checked, the download is skipped and fileContent
                        // comes from whatever the download buffer holds.
                        if (HandsetBackup.bImageLists || HandsetBackup.bImageSettings)
                        {
                            // check if handset image transfer is possible and get expected size of image
                            try
                            {
                                HandsetBackup.HsImgRequestListTransfer(HandsetBackup, r, hd, null);
                            }
                            catch (Exception ex)
                            {
                                pError.Print("Exception: '{0}'", ex);
                                pError.Print("HS image download: error when parsing answer from HS to prepare xml");
                                HsImgHandleFail(hd, ex);
                                return;
                            }

                            pInfo.Print("Downloading data...");

                            // No data to download
                            if (HandsetBackup.HandsetBackupDownload.downloadHsImgSize == 0)
                            {
                                // An image size of zero is treated as an XML failure: the driver
                                // is disconnected, the page is re-enabled and the run ends.
                                HsImgHandleXmlFail(hd);
                                return;
                            }

                            // Runs at least once and repeats while numberOfHsImgPacketsLeft is
                            // above zero. Each pass requests a packet, appends it to downloadHsImg
                            // and checks that packet's CRC and length. Any failure logs, calls
                            // HsImgHandleFail and sets the count to 0 to leave the loop.
                            do
                            {
                                try
                                {
                                    HandsetBackup.HsImgRequestDataPacket(HandsetBackup, r, hd, null);
                                    try
                                    {
                                        // Packets are appended in the order they arrive, so the
                                        // final whole-image check sees them in that order.
                                        HandsetBackup.HandsetBackupDownload.downloadHsImg +=
                                            HandsetBackup.HandsetBackupDownload.downloadHsImgPacket;
                                        try
                                        {
                                            HandsetBackup.HandsetBackupDownload.VerifyDownloadedDataCrcAndLength(
                                                HandsetBackupDownload.DataType.DumpLists);
                                        }
                                        catch (Exception ex)
                                        {
                                            {
                                                pError.Print("Exception: '{0}'", ex);
                                                pError.Print(
                                                    "HS image download: CRC calculation error for package");
                                                HsImgHandleFail(hd, ex);

                                                // Forcing the count to zero ends the do-while after
                                                // this pass. The whole-image check below still runs
                                                // afterwards.
                                                HandsetBackup.HandsetBackupDownload.numberOfHsImgPacketsLeft = 0;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        {
                                            pError.Print("Exception: '{0}'", ex);
                                            pError.Print(
                                                "HS image download: error when adding package data to xml");
                                            HsImgHandleFail(hd, ex);

                                            HandsetBackup.HandsetBackupDownload.numberOfHsImgPacketsLeft = 0;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    pError.Print("Exception: '{0}'", ex);
                                    pError.Print(
                                        "HS image download: error when parsing answer from HS with xml package");
                                    HsImgHandleFail(hd, ex);

                                    HandsetBackup.HandsetBackupDownload.numberOfHsImgPacketsLeft = 0;
                                }
                            } while (HandsetBackup.HandsetBackupDownload.numberOfHsImgPacketsLeft > 0);
                            try
                            {
                                // This checks the CRC and length of the whole downloaded image,
                                // and a failure ends the run. It also runs after a loop that was
                                // ended early by an error.
                                HandsetBackup.HandsetBackupDownload.VerifyDownloadedDataCrcAndLength(
                                    HandsetBackupDownload.DataType.DumpAll);
                            }
                            catch (Exception ex)
                            {
                                {
                                    pError.Print("Exception: '{0}'", ex);
                                    pError.Print(
                                        "HS image download: error in length and/or CRC of downloaded xml");
                                    HsImgHandleFail(hd, ex);

                                    return;
                                }
                            }
                        }

                        // The downloaded bytes are decoded as UTF-8. An empty result skips XML
                        // parsing instead of failing, which lets a file-system-only backup
                        // continue.
                        HandsetBackup.fileContent = HandsetBackup.HandsetBackupDownload.GetUtf8DownloadHsImgString();
                        pInfo.Print("Processing data...");
                        if (HandsetBackup.fileContent.Length > 0 && !HandsetBackup.LoadFileStringToXml())
                        {
                            pError.Print("HS image download: error when parsing whole xml");
                            HsImgHandleXmlFail(hd);
                            
                            return;
                        }

                        if (HandsetBackup.ffsSection != null && !HandsetBackup.LoadFfsStringToXml())
                        {
                            pError.Print("HS image download: error when parsing FFS part of xml");
                            HsImgHandleXmlFail(hd);
                            
                            return;
                        }



                        // prepare backup xml segments
                        if (!HandsetBackup.PrepareFfsNode())
                        {
                            pError.Print("HS image download: error when processing FFS part xml");
                            HsImgHandleXmlFail(hd);
                            return;
                        }

                        // Both the FFS and dump nodes must be prepared without error before the
                        // merge. A failure in either one ends the run through HsImgHandleXmlFail.
                        if (!HandsetBackup.PrepareDumpNode())
                        {
                            pError.Print("HS image download: error when processing dump part xml");
                            HsImgHandleXmlFail(hd);
                            return;
                        }

                        // When neither part produced a node, nothing is written. The page is
                        // re-enabled and the method returns before the disconnect and the finished
                        // message.
                        var condition = HandsetBackup.AnyNodeExists();

                        // merge them in one xml if any exists
                        if (condition)
                        {
                            if (!HandsetBackup.BuildFinalXml())
                            {
                                pError.Print("HS image download: error when building xml to save");
                                HsImgHandleXmlFail(hd);
                                // A failed merge clears condition, so the file write below is
                                // skipped. The run then continues to the final disconnect and the
                                // finished message.
                                condition = false;
                            }
                        }
                        else
                        {
                            pInfo.Print("HS image download: nothing to save");
                            EndAction();
                            return;
                        }

                        if (condition)
                        {
                            // create/open file in selected folder
                            var nameParams = "_";

                            // Part codes are added in the fixed order files, settings, lists,
                            // between two underscores. For example, with only settings and lists
                            // checked the result is "_" + settings code + lists code + "_".
                            if (HandsetBackup.bImageFiles)
                            {
                                nameParams += HandsetBackup.HS_IMG_XML_IMAGE_FILES_PART_CODE;
                            }

                            if (HandsetBackup.bImageSettings)
                            {
                                nameParams += HandsetBackup.HS_IMG_XML_IMAGE_SETTINGS_PART_CODE;
                            }

                            if (HandsetBackup.bImageLists)
                            {
                                nameParams += HandsetBackup.HS_IMG_XML_IMAGE_LISTS_PART_CODE;
                            }

                            nameParams += "_";

                            // The file name is folder\product_serial, then the part codes, a local
                            // time stamp in yyyy-MM-dd--HH-mm-ss form, and the dump extension.
                            HandsetBackup.filePath = folder + "\\" + dev.Caps.ProductName.ToString() + "_" +
                                dev.Caps.Serial.ToString() + nameParams + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss") +
                                                     HandsetBackup.HS_IMG_FD_EXT;
                            pInfo.Print("Saving handset backup; destination file: {0}", HandsetBackup.filePath);

                            // File operation error handling
                            try
                            {
                                // XORWrite overrides file with path HandsetBackup.filePath
                                var xw = new XORSeqBufferedWriter(HandsetBackup.filePath);

                                // XML is written as indented UTF-8 into the writer's stream.
                                // WriteContentTo writes the document's children, and Flush pushes
                                // the buffered text into xw.Stream before Save.
                                XmlTextWriter oXmlWriter;

                                oXmlWriter = new XmlTextWriter(xw.Stream, System.Text.Encoding.UTF8);
                                oXmlWriter.Formatting = Formatting.Indented;
                                HandsetBackup.MergedDocument.WriteContentTo(oXmlWriter);
                                oXmlWriter.Flush();

                                // Mandatory XOR writer flush! (XOR writer overrides all to file stream HandsetBackup.filePath)
                                xw.Save();
                            }
                            catch (System.IO.DirectoryNotFoundException e)
                            {
                                // These catch clauses have to stay ahead of the final catch
                                // (Exception). Each one logs, disconnects, re-enables the page and
                                // returns, so no success line is printed after a failed write.
                                pError.Print("Exception: '{0}'", e);
                                pError.Print("Directory not found!");

                                hd.Disconnect();
                                EndAction();

                                return;
                            }
                            catch (System.IO.FileNotFoundException e)
                            {
                                pError.Print("Exception: '{0}'", e);
                                pError.Print("File not found!");

                                pError.Print("File(s) operation failed.");

                                hd.Disconnect();
                                EndAction();

                                return;
                            }
                            catch (System.IO.PathTooLongException e)
                            {
                                pError.Print("Exception: '{0}'", e);
                                pError.Print("Path too long!");

                                pError.Print("File(s) operation failed.");

                                hd.Disconnect();
                                EndAction();

                                return;
                            }
                            catch (UnauthorizedAccessException e)
                            {
                                pError.Print("Exception: '{0}'", e);
                                pError.Print("Unauthorized access!");

                                pError.Print("File(s) operation failed.");

                                hd.Disconnect();
                                EndAction();

                                return;
                            }
                            catch (System.Security.SecurityException e)
                            {
                                pError.Print("Exception: '{0}'", e);
                                pError.Print("Security problem!");

                                pError.Print("File(s) operation failed.");

                                hd.Disconnect();
                                EndAction();

                                return;
                            }
                            catch (Exception e)
                            {
                                pError.Print("Exception: '{0}'", e);
                                pError.Print("System.IO problem!");

                                pError.Print("File(s) operation failed.");

                                hd.Disconnect();
                                EndAction();

                                return;
                            }

                            pInfo.Print("HS image download: success");
                            pImportant.Print("Operation success.");
                        }

                        // Image setting and lists part end
                        // ---------------------------------

                        hd.Disconnect();
                    }
                }
            }
            catch (Exception ex) {
                // This catches anything not handled inside, such as opening the Handset on the
                // port. The method then continues to EndAction.
                pError.Print("Exception: '{0}'", ex);
            }
            // This is reached on normal completion, after a failed merge, or after the outer
            // catch. The early returns above never get here, so they print no finished line.
            EndAction();
            pImportant.Print("'get-dump' finished! {0}ms", t.ElapsedMilliseconds);
        }
#endregion

        /// <summary>
        /// The three checkbox handlers do nothing. The checkbox state is read only when a button is
        /// clicked.
        /// </summary>
        private void _chbImageFiles_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void _chbImageSettings_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void _chbImageLists_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
