/*
 * Loads a preview of the selected element on a low-priority worker thread and shows it on the UI
 * thread. Init starts the worker (Preview) and a 50 ms timer that turns the file system's
 * RecoveredProgress into a percentage of previewSize. Preview reads the data, caches the last
 * element's reference, data and signature, and hands the result to ShowPreview. ShowPreview stops
 * the timer and restarts the read if another element was selected meanwhile. Otherwise it replaces
 * the panel contents with an image, a text view of the first sector or a folder summary. The
 * fields drive, fileSystemElement, thread and restart carry state between these three methods.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DataRecovery.Classes;
using CommonLibrary.Components;
using System.Threading;
using Extractor.HardDrive;
using CommonLibrary.Helpers;
using LogLibrary;

namespace DataRecovery.Components.Preview
{
    public partial class ucPreviewFile : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Holds the current preview content. It is filled only by ShowPreview and shown whenever
        /// bpLoading is hidden.
        /// </summary>
        private ucBufferedPanel bpPreview;

        public ucPreviewFile()
        {
            InitializeComponent();
            DoubleBuffered = true;
            bpPreview = new ucBufferedPanel();
            bpPreview.Dock = DockStyle.Fill;
            bpPreview.Visible = false;
            Controls.Add(bpPreview);
            bpLoading.VisibleChanged += new EventHandler(bpLoading_VisibleChanged);
            // A Windows Forms timer raises Tick on the UI thread, so timer_Tick can set the bar
            // and label directly.
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += new EventHandler(timer_Tick);
            // Disposing the control aborts any running read and releases the timer.
            Disposed += new EventHandler(ucPreviewFile_Disposed);
        }

        void bpLoading_VisibleChanged(object sender, EventArgs e)
        {
            // Both panels fill the same area, so each change of bpLoading's visibility shows
            // exactly one of them.
            bpPreview.Visible = !bpLoading.Visible;
        }

        void ucPreviewFile_Disposed(object sender, EventArgs e)
        {
            KillThread();
            timer.Dispose();
        }

        /// <summary>
        /// Aborts the worker if one was started. Any exception from this is logged and not
        /// rethrown.
        /// </summary>
        public void KillThread()
        {
            try
            {
                if (thread != null)
                {
                    thread.Abort();
                }
            }
            catch (Exception exc) { Log.Write(exc); }
        }

        private Drive drive = null;
        private FileSystemElement fileSystemElement = null;
        private Thread thread = null;
        private System.Windows.Forms.Timer timer = null;
        /// <summary>
        /// Byte count read for an image preview, capped at 5 MB; it is also the denominator of the
        /// progress percentage.
        /// </summary>
        private long previewSize = 0;
        /// <summary>
        /// ulong.MaxValue marks an empty cache, so the first selection reads from disk.
        /// </summary>
        public ulong previousReference = ulong.MaxValue;
        private MemoryStream previousData = null;
        private Signatures.FileSignatures previousSignature = null;
        /// <summary>
        /// Set when Init arrives while a read is still running; ShowPreview clears it and starts a
        /// new read.
        /// </summary>
        private bool restart = false;
        /// <summary>
        /// Cancels recovery on the previously selected drive first, so its running read ends. A new
        /// read starts only if no thread is alive; otherwise the element is stored and ShowPreview
        /// starts its read once the running one ends.
        /// </summary>
        public void Init(Drive _drive, FileSystemElement _fileSystemElement)
        {
            try
            {
                if (drive != null && drive.fileSystem != null)
                {
                    drive.fileSystem.RecoverFileCancel();
                }

                this.drive = _drive;
                this.fileSystemElement = _fileSystemElement;

                if (fileSystemElement != null && (thread == null || !thread.IsAlive))
                {
                    bpLoading.Visible = true;
                    pbLoading.Value = 0;
                    lblProgress.Text = "0";
                    // For example, a 12 MB file gives 5242880, while a 300 KB file gives its own
                    // size, 307200.
                    previewSize = Math.Min(5242880, fileSystemElement.Size);//size=5MB
                    thread = new Thread(new ThreadStart(this.Preview));
                    thread.Priority = ThreadPriority.Lowest;
                    thread.Start();
                    timer.Start();
                }
                else if (fileSystemElement != null) { restart = true; }
                else { lblProgress.Text = "Not available"; }
            }
            catch (Exception exc) { Log.Write(exc); }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (drive != null && drive.fileSystem != null)
                {
                    // With 1048576 bytes recovered and previewSize 5242880 this gives 20.
                    // Math.Max(1, ...) prevents division by zero for an empty file.
                    long percent = (100 * drive.fileSystem.RecoveredProgress / Math.Max(1, previewSize));
                    // Clamped because progress can pass previewSize, and setting a ProgressBar
                    // value outside Minimum..Maximum throws.
                    pbLoading.Value = Math.Max(pbLoading.Minimum, Math.Min(pbLoading.Maximum, (int)percent));
                    lblProgress.Text = Utils.SizeToStr(drive.fileSystem.RecoveredProgress);
                }
            }
            catch (Exception exc) { Log.Write(exc); }
        }

        /// <summary>
        /// Runs on the worker thread. It reads a short header to detect the type, rereads images up
        /// to previewSize, then hands the data to the UI thread, or null when the read failed.
        /// </summary>
        private void Preview()
        {
            // Init may replace the fields while this read runs, so it keeps the ones it began with.
            Drive drive = this.drive;
            FileSystemElement fileSystemElement = this.fileSystemElement;
            MemoryStream fileData = new MemoryStream();
            Signatures.FileSignatures signature = new Signatures.FileSignatures();
            try
            {
                // A disk read happens only when this element differs from the cached one.
                if ((drive != null) && (drive.fileSystem != null) && (fileSystemElement != null) && (previousReference != fileSystemElement.FileReference))
                {
                    //заполням fileData и обновляем сигнатуру (для файловых структур) если это не папка
                    if (fileSystemElement.IsFile)
                    {
                        // The first pass reads only five sectors, for example 2560 bytes with
                        // 512-byte sectors, for type detection.
                        drive.fileSystem.RecoverFile(fileSystemElement, null, out fileData, drive.BytesPerSector * 5);
                        signature = SignatureTypeDetect.GetFileType(fileData, fileSystemElement);
                        fileSystemElement.SignatureID = signature.ID;
                        // A negative or unknown ID keeps only the header bytes, which ShowPreview
                        // shows as text.
                        if (fileSystemElement.SignatureID >= 0 && Signatures.SignaturesList.ContainsKey(fileSystemElement.SignatureID))
                        {
                            signature = Signatures.SignaturesList[fileSystemElement.SignatureID];
                            // The extension is lowercased and prefixed with a dot, so "JPG"
                            // matches ".jpg".
                            switch ("." + signature.extension.ToLower())
                            {
                                case ".bmp":
                                case ".png":
                                case ".gif":
                                case ".jpg":
                                case ".jpeg":
                                case ".ico":
                                    // Image types are read again up to previewSize, so the bitmap
                                    // has more than the header to decode.
                                    drive.fileSystem.RecoverFile(fileSystemElement, null, out fileData, previewSize);
                                    break;
                            }
                        }
                    }
                    // Recorded after reading, so selecting the same element again skips the disk
                    // read and shows the data kept from it.
                    previousReference = fileSystemElement.FileReference;
                    previousData = fileData;
                    previousSignature = signature;
                }
                else if (fileSystemElement != null && previousReference == fileSystemElement.FileReference)
                {
                    // A new stream over a copy of the bytes starts at position 0, so reading it
                    // leaves the cached stream unchanged.
                    fileData = new MemoryStream(previousData.ToArray());
                    signature = previousSignature;
                }
            }
            catch (Exception exc) { Log.Write(exc); fileData = null; }
            try
            {
                // ShowPreview works on controls, so it is run through the control's invoker and
                // not on this worker thread.
                ControlSafeInvoker.SafeInvoke(this, (MethodInvoker)delegate()
                {
                    ShowPreview(fileData, signature);
                }, true);
            }
            catch { }
        }

        private void ShowPreview(MemoryStream fileData, Signatures.FileSignatures signature)
        {
            // Progress polling ends once a read reports back, whether it succeeded or not.
            timer.Stop();
            // This read is over. One that Init cancelled is read again for the element selected now.
            thread = null;
            if (restart)
            {
                restart = false;
                // Clearing the cache makes the new read go to disk even when the newly selected
                // element matches the one just stored.
                previousReference = ulong.MaxValue;
                Init(drive, fileSystemElement);
                return;
            }
            if (fileData == null)
            {
                // The loading panel stays visible and shows this text in place of a preview.
                lblProgress.Text = "Not available";
                return;
            }
            // The list is copied first, because disposing a control removes it from the collection
            // being iterated. A PictureBox does not dispose its Image, so the image is released
            // here.
            foreach (Control old in bpPreview.Controls.Cast<Control>().ToList())
            {
                if (old is PictureBox && ((PictureBox)old).Image != null) ((PictureBox)old).Image.Dispose();
                old.Dispose();
            }
            bpPreview.Controls.Clear();
            bool add = false;
            if (fileSystemElement.IsFile)
            {
                // The assignment writes the signature ID back to the element, and the same value
                // decides whether an image is attempted.
                if ((fileSystemElement.SignatureID = signature.ID) >= 0)
                {
                    try
                    {
                        switch ("." + signature.extension.ToLower())
                        {
                            case ".bmp":
                            case ".png":
                            case ".gif":
                            case ".jpg":
                            case ".jpeg":
                            case ".ico":
                                // GDI+ reads from the stream for as long as the Bitmap exists, so
                                // fileData must stay open while the image is shown. If decoding
                                // fails, add stays false and the text view is used.
                                Bitmap btm = new Bitmap(fileData, true);
                                PictureBox pb = new PictureBox();
                                pb.Image = btm;
                                pb.Dock = DockStyle.Fill;
                                pb.BorderStyle = BorderStyle.FixedSingle;
                                pb.SizeMode = PictureBoxSizeMode.Zoom;
                                AddControl(pb);
                                add = true;
                                break;
                        }
                    }
                    catch { }
                }
            }
            if (fileSystemElement.IsFile)
            {
                if (!add)
                {
                    try
                    {
                        fileData.Position = 0;
                        // Shows one sector, for example 512 bytes decoded as UTF-8. If the data is
                        // shorter, the rest of the buffer stays as zero bytes.
                        byte[] buffer = new byte[drive.BytesPerSector];
                        fileData.Read(buffer, 0, buffer.Length);
                        TextBox tb = new TextBox();
                        tb.Text = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                        tb.ReadOnly = true;
                        tb.Multiline = true;
                        tb.Dock = DockStyle.Fill;
                        tb.BorderStyle = BorderStyle.FixedSingle;
                        AddControl(tb);
                    }
                    catch { }
                }
            }
            else
            {
                try
                {
                    // Folders always get the count summary, whatever signature was detected.
                    ucFolderPreview ucfp = new ucFolderPreview(fileSystemElement);
                    ucfp.Dock = DockStyle.Fill;
                    AddControl(ucfp);
                }
                catch (Exception exc) { Log.Write(exc); }
            }
            // Hiding the loading panel raises VisibleChanged, which shows bpPreview.
            bpLoading.Visible = false;
        }

        /// <summary>
        /// Adds to bpPreview unless a parent is given. Labels get a fixed 16-pixel height, and
        /// errors are logged, not thrown.
        /// </summary>
        private void AddControl(Control cntrl, Control parrent = null)
        {
            try
            {
                if (cntrl is Label)
                {
                    cntrl.Height = 16;
                }
                if (parrent == null)
                {
                    bpPreview.Controls.Add(cntrl);
                }
                else
                {
                    parrent.Controls.Add(cntrl);
                }
                // BringToFront makes the new control the front-most child of its parent.
                cntrl.BringToFront();
            }
            catch (Exception exc) { Log.Write(exc); }
        }
    }
}
