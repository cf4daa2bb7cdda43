/*
 * Checks startup behaviour against a local release site started from stubs/. It covers the update
 * check's new-version form and its skip setting, a refused online activation and an expired trial.
 * It also covers how the welcome choice decides which page follows registration. WithSite points
 * DATARECOVERY_SITE at the server for the length of a test body and restores it afterwards.
 * StartAndCheck opens the main form and waits for its private update worker before looking for the
 * form it raised.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Forms;
using DataRecovery;
using DataRecovery.Classes.Enums;
using Xunit;

namespace Tests.DataRecovery
{
    public class StartupTests
    {
        /// <summary>
        /// The running program's version, served as the latest release to test the equal case.
        /// </summary>
        private static readonly string Current = typeof(MainForm).Assembly.GetName().Version.ToString();

        // Runs body with DATARECOVERY_SITE at the stand-in of stubs/ serving its own release list.
        private static void WithSite(string releases, bool stop, Action body)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
            var list = Path.Combine(Ui.Home, Guid.NewGuid() + ".txt");
            File.WriteAllText(list, releases);
            var old = Environment.GetEnvironmentVariable("DATARECOVERY_SITE");
            // Output is redirected so that the server's first line, the site address, can be read.
            var site = Process.Start(new ProcessStartInfo("python3", $"\"{dir}/stubs/vendor-site.py\" 0 \"{list}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                Environment.SetEnvironmentVariable("DATARECOVERY_SITE", site.StandardOutput.ReadLine());
                // With stop, the variable still names the server, but nothing answers there.
                if (stop) { site.Kill(); site.WaitForExit(); }
                body();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DATARECOVERY_SITE", old);
                // The server is killed only if it is still running, since stop may already have
                // ended it.
                if (!site.HasExited) site.Kill();
            }
        }

        // Starts the program, waits for its update check and returns the new-version form it opened.
        private static NewVersionForm StartAndCheck()
        {
            var form = Ui.StartMainForm();
            // The update check runs on this private BackgroundWorker, read by reflection; the form
            // it opens is looked for only once the worker is idle.
            var worker = (BackgroundWorker)typeof(MainForm).GetField("checkForUpdates", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.True(Ui.WaitFor(() => !worker.IsBusy));
            // Null when the check opened no form.
            return Application.OpenForms.OfType<NewVersionForm>().FirstOrDefault();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws if there are none or several.
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void NewerVersionIsToldOfUntilSkipped()
        {
            // The list also holds a line for Other; the form is expected to name 1.0.1.0.
            Ui.Run(() => WithSite("DataRecovery 1.0.0.0\nDataRecovery 1.0.1.0\nOther 9.0\n", false, () =>
            {
                VersionSettings.GetSettings().SkipVersion = null;
                var told = StartAndCheck();
                Assert.NotNull(told);
                Assert.Contains(told.Controls.Cast<Control>(), c => c.Text.Contains("1.0.1.0"));
                Find<Button>(told, "btnSkip").PerformClick();
                // Reload reads the stored value, so this shows the skip was saved.
                VersionSettings.Reload();
                Assert.Equal("1.0.1.0", VersionSettings.GetSettings().SkipVersion);
                // The same list, now skipped, opens nothing.
                Assert.Null(StartAndCheck());
            }));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EqualVersionOrStoppedServerTellsNothing(bool stop)
        {
            Ui.Run(() => WithSite("DataRecovery " + (stop ? "9.0.0.0" : Current) + "\n", stop, () =>
            {
                VersionSettings.GetSettings().SkipVersion = null;
                Assert.Null(StartAndCheck());
            }));
        }

        [Fact]
        public void ActivationRefusedLeavesUnregisteredAndSaysWhy()
        {
            Ui.Run(() => WithSite("", false, () =>
            {
                TrialSettings.GetSettings().FirstRun = DateTime.Today;
                var form = Ui.StartMainForm();
                Ui.Next(form);
                string why = null;
                Ui.OnDialog<OnlineRegistrationForm>(f =>
                {
                    Find<TextBox>(f, "txtCode").Text = "ANY-CODE-123";
                    Find<Button>(f, "btnActivate").PerformClick();
                    var status = Find<Label>(f, "lblStatus");
                    // Activation answers through lblStatus, which is waited on until it is set.
                    Ui.WaitFor(() => status.Text != "");
                    why = status.Text;
                }, () => Find<Button>(form.stepRegistration, "btnEnterCode").PerformClick());
                Assert.Contains("refused", why);
                // The program stays unregistered, and the registration page stays enabled.
                Assert.False(RSA.isRegistered);
                Assert.True(form.stepRegistration.IsEnable);
            }));
        }

        [Fact]
        public void ExpiredTrialKeepsRegistrationPageAndOpensActivation()
        {
            Ui.Run(() =>
            {
                // FirstRun is set Limitation.ld days back.
                TrialSettings.GetSettings().FirstRun = DateTime.Today.AddDays(-Limitation.ld);
                var form = Ui.StartMainForm();
                Ui.Next(form);
                Assert.Same(form.stepRegistration, form.Wizard.CurrentStep);
                var opened = false;
                // Next on the registration page opens the activation dialog instead of moving on.
                Ui.OnDialog<OnlineRegistrationForm>(f => opened = true, () => Ui.Next(form));
                Assert.True(opened);
                Assert.Same(form.stepRegistration, form.Wizard.CurrentStep);
            });
        }

        [Theory]
        [InlineData(ProgrammMode.LostRecovery, "stepDrives")]
        [InlineData(ProgrammMode.ImageRecovery, "stepImage")]
        [InlineData(ProgrammMode.DamagedDrive, "stepDamagedExplorer")]
        public void WelcomeChoiceRoutesRegistrationNext(ProgrammMode mode, string page)
        {
            Ui.Run(() =>
            {
                TrialSettings.GetSettings().FirstRun = DateTime.Today;
                var form = Ui.StartMainForm();
                Assert.False(form.Wizard.wizardControl.btnBack.Enabled);
                // The radio buttons are named after the modes.
                Find<RadioButton>(form.stepWelcome, mode.ToString()).Checked = true;
                Assert.Equal(mode, MainForm.ProgrammMode);
                Ui.Next(form);
                Ui.Next(form);
                // The pages run welcome, then registration, then the mode's first page.
                Assert.Equal(page, form.Wizard.CurrentStep.Name);
                form.Wizard.wizardControl.btnBack.PerformClick();
                form.Wizard.wizardControl.btnBack.PerformClick();
                // Two Backs return to the welcome page with the choice still checked.
                Assert.True(Find<RadioButton>(form.stepWelcome, mode.ToString()).Checked);
            });
        }
    }
}
