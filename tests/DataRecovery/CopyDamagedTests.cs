/*
 * Tests the damaged-drive copy in two ways. One test drives the main form's wizard over a mix of
 * readable, deleted and oversized files. The other runs the progress page alone on a wizard form,
 * reading through a stream that fails at a fixed block. FlakyProgress swaps in that source stream,
 * Flaky raises IOException whenever a read starts at the third block, and Flaky.Tries counts those
 * failures. Record writes random source files, and Same compares each copy under the target with
 * its source or with an expected array.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.BaseForms;
using CommonLibrary.Classes;
using DataRecovery.Classes;
using DataRecovery.Steps;
using Xunit;

namespace Tests.DataRecovery
{
    public class CopyDamagedTests
    {
        /// <summary>
        /// Changes how the progress page opens a source: the whole file is loaded into a Flaky
        /// stream.
        /// </summary>
        private class FlakyProgress : StepCopyDamagedProgress
        {
            protected override Stream OpenSource(string path)
            {
                return new Flaky(File.ReadAllBytes(path));
            }
        }

        // Fails every read of the third block.
        private class Flaky : MemoryStream
        {
            /// <summary>
            /// Static, so the count reaches the test whichever stream instance the page opened.
            /// </summary>
            public static int Tries;

            public Flaky(byte[] data) : base(data) { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Only a read starting exactly at offset 2 * BlockSize fails; reads starting
                // elsewhere, including after a skip past that block, go through.
                if (Position == 2 * StepCopyDamagedProgress.BlockSize)
                {
                    Tries++;
                    throw new IOException();
                }
                return base.Read(buffer, offset, count);
            }
        }

        private static string Dir()
        {
            // A fresh folder under Ui.Home on each call, so runs don't see each other's files.
            return Directory.CreateDirectory(Ui.Home + "/" + Guid.NewGuid()).FullName;
        }

        private static CopyDamagedFileRecord Record(string dir, string name, int length)
        {
            var data = new byte[length];
            // Seeded by the length, so files of equal length get equal bytes.
            new Random(length).NextBytes(data);
            // CreateDirectory also returns a folder that already exists, so several records can
            // share one.
            File.WriteAllBytes(Directory.CreateDirectory(dir).FullName + "/" + name, data);
            return new CopyDamagedFileRecord { Path = dir, Name = name };
        }

        private static void Same(CopyDamagedFileRecord file, string target, byte[] expected = null)
        {
            // The copy is looked up under the folder GetNewPath derives from the target, with the
            // same file name.
            Assert.Equal(expected ?? File.ReadAllBytes(file.Path + "/" + file.Name), File.ReadAllBytes(file.GetNewPath(target) + "/" + file.Name));
        }

        [Fact]
        public void WizardCopiesCheckedFilesAndGoesOnPastFailures()
        {
            Ui.Run(() =>
            {
                TrialSettings.GetSettings().FirstRun = DateTime.Today;
                string src = Dir(), target = Dir();
                var form = Ui.StartMainForm();
                ((RadioButton)form.stepWelcome.Controls["DamagedDrive"]).Checked = true;
                Ui.Next(form);
                Ui.Next(form);
                // gone is written so that it shows in the tree and can be checked; big is one byte
                // longer than Limitation.ls.
                foreach (var file in new[] { Record(src + "/p1", "a.jpg", 10000), Record(src + "/p2", "gone", 10), Record(src + "/p2", "b.png", 8192), Record(src, "big", (int)Limitation.ls + 1) })
                {
                    Tests.CommonLibrary.StepsTests.Find(form.stepDamagedExplorer.tree, file.Path + "/" + file.Name).Checked = true;
                }
                // Deleted after it is checked, so copying this file is expected to fail.
                File.Delete(src + "/p2/gone");
                Ui.Next(form);
                form.stepDamagedTarget.tbFolder.Text = target;
                Ui.Next(form);
                form.stepDamagedSettings.lbPresets.SelectedIndex = 2;
                Ui.Next(form);
                Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));

                var copied = form.stepDamagedProgress.Files;
                // Files keep the checked order: a.jpg and b.png copy, while gone and big fail with
                // an Error set.
                Assert.Equal("Done Failed Done Failed", string.Join(" ", copied.Select(f => f.Status)));
                Same(copied[0], target);
                Same(copied[2], target);
                Assert.DoesNotContain(null, new[] { copied[1].Error, copied[3].Error });
            });
        }

        [Fact]
        public void BadBlockIsRetriedThenSkippedAsZeros()
        {
            Ui.Run(() =>
            {
                var bs = StepCopyDamagedProgress.BlockSize;
                // Five full blocks plus 100 bytes: blocks 0 to 4 are full and block 5 is partial,
                // and only reads at block 2 fail.
                var file = Record(Dir(), "c.bin", bs * 5 + 100);
                var page = new FlakyProgress { Files = new[] { file }.ToList(), TargetFolder = Dir() };
                page.Preset = new CopyDamagedPreset { RetryCount = 3, Pause = 1, SkipBlockCount = 2 };
                var form = new BaseWizardForm();
                form.Wizard.AddStep(page);
                form.Show();
                Assert.False(form.Wizard.wizardControl.btnBack.Enabled);
                Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));

                // The test expects four failed reads with RetryCount 3, the first read and three
                // retries, before SkipBlockCount blocks are skipped.
                Assert.Equal(4, Flaky.Tries);
                Assert.Equal("DoneWithErrors 2", file.Status + " " + file.BadSectors);
                var expected = File.ReadAllBytes(file.Path + "/" + file.Name);
                // The skipped blocks are expected as zeros: bs * 2 bytes from offset bs * 2, that
                // is blocks 2 and 3.
                Array.Clear(expected, bs * 2, bs * 2);
                Same(file, page.TargetFolder, expected);
            });
        }
    }
}
