using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.BaseForms;
using CommonLibrary.Classes;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using DataRecovery.Steps;
using Xunit;

namespace Tests.DataRecovery
{
    public class CopyDamagedTests
    {
        /// <summary>
        /// Reads the file's bytes, but each read at BadBlock fails.
        /// </summary>
        private class FlakyProgress : StepCopyDamagedProgress
        {
            public int BadBlock, Tries;

            protected override Stream OpenSource(string path)
            {
                return new FlakyStream { Owner = this, Data = File.ReadAllBytes(path) };
            }
        }

        private class FlakyStream : MemoryStream
        {
            public FlakyProgress Owner;
            public byte[] Data { set { Write(value, 0, value.Length); } }

            public override int Read(byte[] buffer, int offset, int count)
            {
                if (Position / StepCopyDamagedProgress.BlockSize == Owner.BadBlock)
                {
                    Owner.Tries++;
                    throw new IOException("bad block");
                }
                return base.Read(buffer, offset, count);
            }
        }

        private static string Dir(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Ui.Home, name + Guid.NewGuid().ToString("N"))).FullName;
        }

        private static CopyDamagedFileRecord Record(string dir, string name, int length)
        {
            var data = new byte[length];
            new Random(length).NextBytes(data);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), data);
            return new CopyDamagedFileRecord { Path = dir, Name = name, Length = length };
        }

        private static void Same(CopyDamagedFileRecord file, string target, byte[] expected = null)
        {
            Assert.Equal(expected ?? File.ReadAllBytes(Path.Combine(file.Path, file.Name)), File.ReadAllBytes(Path.Combine(file.GetNewPath(target), file.Name)));
        }

        [Fact]
        public void WizardCopiesCheckedFilesAndGoesOnPastFailures()
        {
            Ui.Run(() =>
            {
                TrialSettings.GetSettings().FirstRun = DateTime.Today;
                var src = Dir("src");
                var target = Dir("target");
                var records = new[] { Record(src + "/p1", "a.jpg", 10000), Record(src + "/p2", "gone.jpg", 10), Record(src + "/p2", "b.png", 8192), Record(src, "big.bin", (int)Limitation.ls + 1) };
                var form = Ui.StartMainForm();
                ((RadioButton)form.stepWelcome.Controls["DamagedDrive"]).Checked = true;
                Ui.Next(form);
                Ui.Next(form);
                foreach (var file in records)
                {
                    Tests.CommonLibrary.StepsTests.Find(form.stepDamagedExplorer.tree, Path.Combine(file.Path, file.Name)).Checked = true;
                }
                File.Delete(Path.Combine(src, "p2", "gone.jpg"));
                Ui.Next(form);
                form.stepDamagedTarget.tbFolder.Text = target;
                Ui.Next(form);
                form.stepDamagedSettings.lbPresets.SelectedIndex = 2;
                Ui.Next(form);
                Assert.Same(form.stepDamagedProgress, form.Wizard.CurrentStep);
                Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));

                var copied = form.stepDamagedProgress.Files;
                Assert.Equal(new[] { CopyDamagedFileStatus.Done, CopyDamagedFileStatus.Failed, CopyDamagedFileStatus.Done, CopyDamagedFileStatus.Failed }, copied.Select(f => f.Status).ToArray());
                Same(copied[0], target);
                Same(copied[2], target);
                Assert.All(new[] { copied[1], copied[3] }, f => Assert.False(string.IsNullOrEmpty(f.Error)));
                Assert.False(File.Exists(Path.Combine(target, "big.bin")));
            });
        }

        [Fact]
        public void BadBlockIsRetriedThenSkippedAsZeros()
        {
            Ui.Run(() =>
            {
                var bs = StepCopyDamagedProgress.BlockSize;
                var file = Record(Dir("src"), "c.bin", bs * 5 + 100);
                var page = new FlakyProgress { BadBlock = 2, Files = new[] { file }.ToList(), TargetFolder = Dir("target") };
                page.Preset = new CopyDamagedPreset { RetryCount = 3, Pause = 1, SkipBlockCount = 2 };
                var form = new BaseWizardForm();
                form.Wizard.AddStep(page);
                form.Show();
                Assert.False(form.Wizard.wizardControl.btnBack.Enabled);
                Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));

                Assert.Equal(4, page.Tries);
                Assert.Equal(2, file.BadSectors);
                Assert.Equal(CopyDamagedFileStatus.DoneWithErrors, file.Status);
                var expected = File.ReadAllBytes(Path.Combine(file.Path, file.Name));
                Array.Clear(expected, bs * 2, bs * 2);
                Same(file, page.TargetFolder, expected);
            });
        }
    }
}
