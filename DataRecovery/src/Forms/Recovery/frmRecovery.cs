/*
 * Recovers the files chosen on one or more file systems into a folder the user picks.
 * frmRecoveryPath asks for that folder and stores it in RecoverySettings. frmRecovery reads the
 * stored folder on its worker thread, so the path dialog should be confirmed before it opens.
 * frmRecovery expands every chosen folder into the files below it, rebuilds each file's folder
 * path from a child-to-parent map, and writes the file with the file system's RecoverFile. It
 * reports one line per file, and its Stop button sets a flag read between files and cancels the
 * file in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.BaseClasses;
using CommonLibrary.Classes;
using CommonLibrary.Helpers;
using Extractor.HardDrive;
using LogLibrary;

namespace DataRecovery.Forms.Recovery
{
    /// <summary>
    /// Carries the recovery folder from the path dialog, which saves it on OK, to the recovery
    /// form, which reads it on its worker thread.
    /// </summary>
    public class RecoverySettings : BaseSettings<RecoverySettings>
    {
        /// <summary>
        /// The folder files are recovered into.
        /// </summary>
        public string RecoveryFolder { get; set; }
    }

    /// <summary>
    /// Asks for the folder to recover into; OK only for a folder that exists.
    /// </summary>
    public class frmRecoveryPath : Form
    {
        /// <summary>
        /// Holds the path being edited; its text decides whether OK is enabled, and it is the value
        /// OK saves.
        /// </summary>
        private TextBox tbPath;

        public frmRecoveryPath()
        {
            Text = "Recover files";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 100);
            // Starts from the last saved folder; the ?? "" keeps null out of the box when no
            // folder was saved yet.
            tbPath = new TextBox { Location = new Point(10, 32), Width = 310, Text = RecoverySettings.GetSettings().RecoveryFolder ?? "" };
            var btnBrowse = new Button { Text = CommonLibrary.Strings.BUTTON_BROWSE, Location = new Point(330, 30), Width = 80 };
            var btnOk = new Button { Text = CommonLibrary.Strings.BUTTON_OK, Location = new Point(250, 66), DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = CommonLibrary.Strings.BUTTON_CANCEL, Location = new Point(335, 66), DialogResult = DialogResult.Cancel };
            btnBrowse.Click += (s, e) =>
            {
                // The browser opens at the typed path, and only a confirmed choice replaces the
                // text.
                using (var dlg = new FolderBrowserDialog { SelectedPath = tbPath.Text })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        tbPath.Text = dlg.SelectedPath;
                    }
                }
            };
            // OK follows the text on every change, so a typed path that does not exist cannot be
            // confirmed.
            tbPath.TextChanged += (s, e) => btnOk.Enabled = Directory.Exists(tbPath.Text);
            // The handler above is attached after the starting text was set, so the starting state
            // has to be checked here as well.
            btnOk.Enabled = Directory.Exists(tbPath.Text);
            // The folder is saved only on OK; the button's DialogResult then closes the dialog.
            btnOk.Click += (s, e) =>
            {
                RecoverySettings.GetSettings().RecoveryFolder = tbPath.Text;
                RecoverySettings.GetSettings().Save();
            };
            // Enter confirms and Escape cancels.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { new Label { Text = "Choose the folder to recover the files into:", Location = new Point(10, 10), AutoSize = true }, tbPath, btnBrowse, btnOk, btnCancel });
        }
    }

    /// <summary>
    /// Recovers the files into the chosen folder, keeping their folders below the drive, and lists
    /// what was written. The trial version skips files larger than Limitation.ls.
    /// </summary>
    public class frmRecovery : Form
    {
        /// <summary>
        /// The chosen elements per file system; folders among them are expanded into their files by
        /// AddFiles.
        /// </summary>
        private readonly Dictionary<FileSystem, List<FileSystemElement>> files;
        /// <summary>
        /// Runs worker_DoWork off the UI thread; each progress report carries the line to list.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
        private ProgressBar pbProgress;
        private Button btnClose;
        /// <summary>
        /// The file system whose files are being written, so Stop can cancel its file in progress.
        /// </summary>
        private FileSystem current;
        /// <summary>
        /// Set by Stop on the UI thread and read by the worker before each file.
        /// </summary>
        private bool stop;
        public ListBox lbResult;

        public frmRecovery(Dictionary<FileSystem, List<FileSystemElement>> files)
        {
            this.files = files;
            Text = "Recovering files";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(500, 300);
            pbProgress = new ProgressBar { Location = new Point(10, 10), Size = new Size(480, 20) };
            lbResult = new ListBox { Location = new Point(10, 40), Size = new Size(480, 215), HorizontalScrollbar = true };
            btnClose = new Button { Text = "Stop", Location = new Point(415, 265) };
            // The same button stops the run while the worker is busy and closes the form
            // afterwards; its text becomes Close when the worker completes.
            btnClose.Click += (s, e) =>
            {
                if (!worker.IsBusy)
                {
                    Close();
                    return;
                }
                // The flag ends the loop before the next file, and RecoverFileCancel asks the file
                // system to end the current one.
                stop = true;
                current.RecoverFileCancel();
            };
            Controls.AddRange(new Control[] { pbProgress, lbResult, btnClose });
            worker.DoWork += worker_DoWork;
            // Runs on the UI thread, so the controls are touched here and not in DoWork; each line
            // is added and scrolled into view.
            worker.ProgressChanged += (s, e) =>
            {
                pbProgress.Value = e.ProgressPercentage;
                lbResult.Items.Add(e.UserState);
                lbResult.TopIndex = lbResult.Items.Count - 1;
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                // Filled to 100 also when Stop ended the run early.
                pbProgress.Value = 100;
                btnClose.Text = CommonLibrary.Strings.BUTTON_CLOSE;
            };
            // The window cannot close while files are being written; Stop has to end the worker
            // first.
            FormClosing += (s, e) => e.Cancel = worker.IsBusy;
            // Recovery starts as soon as the form is first shown.
            Shown += (s, e) => worker.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Read once; every file is written below this folder, in the folder path it had on the
            // drive.
            var target = RecoverySettings.GetSettings().RecoveryFolder;
            // One flat list of file system and file pairs, so the percentage covers the files of
            // all file systems together.
            var all = new List<KeyValuePair<FileSystem, FileSystemElement>>();
            foreach (var pair in files)
            {
                foreach (var element in pair.Value)
                {
                    AddFiles(pair.Key, element, all);
                }
            }
            // Counts every file handled, whether written, refused or failed.
            int done = 0;
            foreach (var fs in files.Keys)
            {
                // Folders hold the ids of their children only, so the parents are looked up here.
                var parents = new Dictionary<ulong, FileSystemElement>();
                // Maps each child id, folder or file, to the folder listing it; if two folders
                // list the same id, the later one wins.
                foreach (var folder in fs.GetFileSystemElements().Values)
                {
                    foreach (var id in folder.Folders.Concat(folder.Files))
                    {
                        parents[id] = folder;
                    }
                }
                // Set before the loop so Stop cancels on the file system being written.
                current = fs;
                // Only this file system's pairs, in the order AddFiles collected them.
                foreach (var pair in all.Where(p => p.Key == fs))
                {
                    // Stop is checked only between files; returning leaves the remaining files
                    // unreported.
                    if (stop)
                    {
                        return;
                    }
                    var element = pair.Value;
                    var name = element.Name;
                    FileSystemElement parent;
                    // Climbs from the file through its parents, prepending each name, and stops at
                    // a parent missing from the map or with FileReference 0, whose name is left
                    // out. Example: b.txt in folder A, where A's parent has FileReference 0, gives
                    // A\b.txt.
                    for (var id = element.FileReference; parents.TryGetValue(id, out parent) && parent.FileReference != 0; id = parent.FileReference)
                    {
                        name = Path.Combine(parent.Name, name);
                    }
                    string line;
                    // Unregistered copies skip files above Limitation.ls and list the reason
                    // instead.
                    if (!RSA.isRegistered && element.Size > Limitation.ls)
                    {
                        line = String.Format("{0}: not recovered, the trial version recovers files up to {1}", name, Utils.SizeToStr(Limitation.ls));
                    }
                    else
                    {
                        try
                        {
                            // The target keeps the folder path found above; CreateDirectory makes
                            // any missing folders and leaves existing ones as they are.
                            var file = Path.Combine(target, name);
                            Directory.CreateDirectory(Path.GetDirectoryName(file));
                            MemoryStream data;
                            // The output goes to the file path; the stream returned through data
                            // is not used here.
                            fs.RecoverFile(element, file, out data, element.Size);
                            line = String.Format("{0} ({1})", file, Utils.SizeToStr(element.Size));
                        }
                        catch (Exception exc)
                        {
                            // A failure is logged and listed as a line, and the loop goes on with
                            // the next file.
                            Log.Write(exc);
                            line = String.Format("{0}: {1}", name, exc.Message);
                        }
                    }
                    // Integer percentage of all files: 3 of 8 done gives 300 / 8 = 37.
                    worker.ReportProgress(100 * ++done / all.Count, line);
                }
            }
        }

        /// <summary>
        /// A folder stands for every file below it.
        /// </summary>
        private static void AddFiles(FileSystem fs, FileSystemElement element, List<KeyValuePair<FileSystem, FileSystemElement>> all)
        {
            // A child id that yields no element is skipped.
            if (element == null)
            {
                return;
            }
            // A file adds itself; a folder adds nothing itself and recurses into its children.
            if (element.IsFile)
            {
                all.Add(new KeyValuePair<FileSystem, FileSystemElement>(fs, element));
                return;
            }
            // Subfolders are walked before the folder's own files, depth first, and this sets the
            // order in which files are written.
            foreach (var id in element.Folders.Concat(element.Files))
            {
                AddFiles(fs, fs.GetFileSystemElement(id), all);
            }
        }
    }
}
