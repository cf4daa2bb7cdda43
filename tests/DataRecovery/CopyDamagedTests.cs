using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLibrary.BaseForms;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using DataRecovery.Steps;
using Xunit;

namespace Tests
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
                return new FlakyStream(this, File.ReadAllBytes(path));
            }

            private class FlakyStream : MemoryStream
            {
                private readonly FlakyProgress owner;

                public FlakyStream(FlakyProgress owner, byte[] data) : base(data) { this.owner = owner; }

                public override int Read(byte[] buffer, int offset, int count)
                {
                    if (Position / BlockSize == owner.BadBlock)
                    {
                        owner.Tries++;
                        throw new IOException("bad block");
                    }
                    return base.Read(buffer, offset, count);
                }
            }
        }

        private static string Dir(string name)
        {
            var dir = Path.Combine(Ui.Home, name + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static CopyDamagedFileRecord Record(string dir, string name, int length)
        {
            var data = new byte[length];
            new Random(length).NextBytes(data);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), data);
            return new CopyDamagedFileRecord { Path = dir, Name = name, Length = length };
        }

        private static string Copy(StepCopyDamagedProgress page, CopyDamagedPreset preset, params CopyDamagedFileRecord[] files)
        {
            var target = Dir("target");
            page.Name = "progress";
            page.Files = files.ToList();
            page.TargetFolder = target;
            page.Preset = preset;
            var form = new BaseWizardForm();
            form.Wizard.AddStep(page);
            form.Show();
            Assert.False(form.Wizard.wizardControl.btnBack.Enabled);
            Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));
            Assert.Equal(100, page.pbTotal.Value);
            return target;
        }

        private static byte[] Output(CopyDamagedFileRecord file, string target)
        {
            return File.ReadAllBytes(Path.Combine(file.GetNewPath(target), file.Name));
        }

        [Fact]
        public void CopiesFilesAndGoesOnPastAMissingOne()
        {
            Ui.Run(() =>
            {
                var src = Dir("src");
                var a = Record(Path.Combine(src, "p1"), "a.jpg", 10000);
                var gone = Record(Path.Combine(src, "p2"), "gone.jpg", 10);
                var b = Record(Path.Combine(src, "p2"), "b.png", StepCopyDamagedProgress.BlockSize * 2);
                File.Delete(Path.Combine(gone.Path, gone.Name));
                var settings = new StepCopyDamagedSettings();
                var target = Copy(new StepCopyDamagedProgress(), settings.GetPreset(), a, gone, b);

                foreach (var file in new[] { a, b })
                {
                    Assert.Equal(CopyDamagedFileStatus.Done, file.Status);
                    Assert.Equal(File.ReadAllBytes(Path.Combine(file.Path, file.Name)), Output(file, target));
                }
                Assert.Equal(CopyDamagedFileStatus.Failed, gone.Status);
                Assert.False(string.IsNullOrEmpty(gone.Error));
            });
        }

        [Fact]
        public void BadBlockIsRetriedThenSkippedAsZeros()
        {
            Ui.Run(() =>
            {
                var bs = StepCopyDamagedProgress.BlockSize;
                var file = Record(Dir("src"), "c.bin", bs * 5 + 100);
                var page = new FlakyProgress { BadBlock = 2 };
                var target = Copy(page, new CopyDamagedPreset { RetryCount = 3, Pause = 1, SkipBlockCount = 2 }, file);

                Assert.Equal(4, page.Tries);
                Assert.Equal(2, file.BadSectors);
                Assert.Equal(CopyDamagedFileStatus.DoneWithErrors, file.Status);
                var expected = File.ReadAllBytes(Path.Combine(file.Path, file.Name));
                Array.Clear(expected, bs * 2, bs * 2);
                Assert.Equal(expected, Output(file, target));
            });
        }
    }
}
