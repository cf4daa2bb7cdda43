/*
 * Wizard page that copies a list of files block by block from a possibly damaged source into a
 * target folder. ShowStep resets each CopyDamagedFileRecord, then starts one background thread
 * that copies the files in order, along with a timer. The thread only writes into the records, and
 * the timer reads them on the UI thread to fill the list view and the total bar. Unreadable blocks
 * are retried as the preset says, then written as zeros together with the blocks after them that
 * are skipped. Back and Next stay disabled until the thread ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Components;
using CommonLibrary.Components.Steps;
using CommonLibrary.Helpers;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Copies the files from the damaged drive.
    /// </summary>
    public class StepCopyDamagedProgress : ucStep
    {
        /// <summary>
        /// The unit of reading, writing and bad-block counting, and also the source stream's buffer
        /// size.
        /// </summary>
        public const int BlockSize = 4096;
        /// <summary>
        /// Must be set before the page is shown, together with TargetFolder and Preset.
        /// </summary>
        public List<CopyDamagedFileRecord> Files;
        public string TargetFolder;
        public CopyDamagedPreset Preset;
        public readonly ucBuferedListView lvFiles;
        public readonly ProgressBar pbTotal;
        /// <summary>
        /// Polls the records five times a second; it is the only place the list view and the total
        /// bar are updated.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
        private Thread thread;

        public StepCopyDamagedProgress()
        {
            lvFiles = new ucBuferedListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            var widths = new[] { 180, 110, 120, 80, 400 };
            foreach (var column in Strings.STEPCOPYDAMAGED_COLUMNS.Split('|'))
            {
                lvFiles.Columns.Add(column, widths[lvFiles.Columns.Count]);
            }
            pbTotal = new ProgressBar { Dock = DockStyle.Bottom, Height = 20 };
            Controls.Add(lvFiles);
            Controls.Add(pbTotal);
            timer.Tick += timer_Tick;
            Disposed += (s, e) => timer.Dispose();
        }

        public override void ShowStep()
        {
            var buttons = GetWizard().wizardControl;
            // The page cannot be left while the thread runs; timer_Tick enables both buttons
            // again.
            buttons.btnBack.Enabled = buttons.btnNext.Enabled = false;
            base.ShowStep();
            // Copied into locals so the thread uses the values of this run even if the fields
            // change later.
            var files = Files;
            lvFiles.Items.Clear();
            foreach (var file in files)
            {
                // Every record is reset, so showing the page again copies all files anew.
                file.Status = CopyDamagedFileStatus.Waiting;
                file.Percent = file.BadSectors = 0;
                file.CopyedLength = 0;
                file.Error = null;
                // Tag links the row to its record for timer_Tick.
                lvFiles.Items.Add(new ListViewItem(new[] { file.Name, "", "", "", "" }) { Tag = file });
            }
            var target = TargetFolder;
            var preset = Preset;
            // Unregistered copies fail any file longer than Limitation.ls.
            var limit = RSA.isRegistered ? long.MaxValue : Limitation.ls;
            thread = new Thread(() => files.ForEach(f => CopyFile(f, target, preset, limit))) { IsBackground = true };
            thread.Start();
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Taken before the refresh, so the last pass still shows the records' final state.
            var done = !thread.IsAlive;
            long total = 0, copied = 0;
            foreach (ListViewItem item in lvFiles.Items)
            {
                var file = (CopyDamagedFileRecord)item.Tag;
                // Status indexes the '|'-separated texts, so their order must match the enum
                // values.
                item.SubItems[1].Text = Strings.STEPCOPYDAMAGED_STATUS.Split('|')[(int)file.Status];
                item.SubItems[2].Text = file.Percent + "% (" + Utils.SizeToStr(file.CopyedLength) + ")";
                item.SubItems[3].Text = file.BadSectors.ToString();
                item.SubItems[4].Text = file.Error;
                total += file.Length;
                // A status at or after Done counts the whole length; any other status counts what
                // has been copied so far, capped at the file's length.
                copied += file.Status >= CopyDamagedFileStatus.Done ? file.Length : Math.Min(file.CopyedLength, file.Length);
            }
            // 3 MB of 12 MB gives 25; an empty list, or only empty files, shows 100.
            pbTotal.Value = total == 0 ? 100 : (int)(copied * 100 / total);
            if (done)
            {
                timer.Stop();
                var buttons = GetWizard().wizardControl;
                buttons.btnBack.Enabled = buttons.btnNext.Enabled = true;
            }
        }

        /// <summary>
        /// Opens the file to copy from.
        /// </summary>
        protected virtual Stream OpenSource(string path)
        {
            // Shared read-write, so files that other programs hold open can still be read.
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, BlockSize);
        }

        private void CopyFile(CopyDamagedFileRecord file, string target, CopyDamagedPreset preset, long limit)
        {
            file.Status = CopyDamagedFileStatus.Copying;
            try
            {
                var folder = file.GetNewPath(target);
                Directory.CreateDirectory(folder);
                using (var source = OpenSource(Path.Combine(file.Path, file.Name)))
                {
                    var length = source.Length;
                    // Checked before the output file is created, so a refused file leaves no
                    // output and is marked Failed with the trial message.
                    if (length > limit)
                    {
                        throw new IOException(String.Format(Strings.STEPCOPYDAMAGED_TRIAL, Utils.SizeToStr(limit)));
                    }
                    var buffer = new byte[BlockSize];
                    using (var output = File.Create(Path.Combine(folder, file.Name)))
                    {
                        // CopyedLength is both the next read position and the progress shown by
                        // the timer.
                        while (file.CopyedLength < length)
                        {
                            // A block that stays unread is written as zeros with the next ones, which are skipped.
                            var bad = !ReadBlock(source, file.CopyedLength, buffer, (int)Math.Min(BlockSize, length - file.CopyedLength), preset);
                            if (bad)
                            {
                                Array.Clear(buffer, 0, BlockSize);
                            }
                            // A good block is written once; a bad one is written as SkipBlockCount
                            // zero blocks, at least one, without reading those. Example: with
                            // SkipBlockCount 4 and a bad block at 0, four zero blocks are written,
                            // BadSectors grows by 4, and reading resumes at 16384.
                            for (var i = 0; i < (bad ? Math.Max(1, preset.SkipBlockCount) : 1) && file.CopyedLength < length; i++)
                            {
                                var count = (int)Math.Min(BlockSize, length - file.CopyedLength);
                                output.Write(buffer, 0, count);
                                file.CopyedLength += count;
                                file.BadSectors += bad ? 1 : 0;
                            }
                            // Integer percent; 6144 of 10000 bytes gives 61.
                            file.Percent = (int)(file.CopyedLength * 100 / length);
                        }
                    }
                }
                file.Percent = 100;
                // DoneWithErrors when any block was filled with zeros.
                file.Status = file.BadSectors > 0 ? CopyDamagedFileStatus.DoneWithErrors : CopyDamagedFileStatus.Done;
            }
            catch (Exception exc)
            {
                // Any failure, the trial limit included, marks only this file Failed; the thread
                // goes on with the next file.
                file.Error = exc.Message;
                file.Status = CopyDamagedFileStatus.Failed;
            }
        }

        /// <summary>
        /// Reads count bytes at position, seeking again on each attempt, and returns false after
        /// RetryCount + 1 failed tries with Pause ms between them. A short read throws
        /// EndOfStreamException, an IOException, so it is retried like a read error. Other
        /// exceptions leave the method and fail the file.
        /// </summary>
        private static bool ReadBlock(Stream source, long position, byte[] buffer, int count, CopyDamagedPreset preset)
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    source.Position = position;
                    for (var read = 0; read < count;)
                    {
                        var n = source.Read(buffer, read, count - read);
                        if (n == 0)
                        {
                            throw new EndOfStreamException();
                        }
                        read += n;
                    }
                    return true;
                }
                catch (IOException)
                {
                    // RetryCount 3 gives four reads before the block counts as bad.
                    if (attempt >= preset.RetryCount)
                    {
                        return false;
                    }
                    Thread.Sleep(preset.Pause);
                }
            }
        }
    }
}
