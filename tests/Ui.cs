using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CommonLibrary.Components.Explorer.Tree;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs test bodies on one STA thread, as Windows Forms wants, with the program's settings in
    /// a fresh folder.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "dr-tests-" + Guid.NewGuid().ToString("N"));

        static Ui()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            // No test reaches the vendor: a closed port on this machine, unless a test starts the stand-in.
            Environment.SetEnvironmentVariable("DATARECOVERY_SITE", "http://127.0.0.1:9");
            var thread = new Thread(() => { foreach (var action in queue.GetConsumingEnumerable()) action(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Run(Action body)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { body(); }
                    catch (Exception exc) { error = exc; }
                    finally
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) form.Dispose();
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Starts the program's window as a user does: splash, then the trial dialog, closed with
        /// Continue, then the welcome page.
        /// </summary>
        public static global::DataRecovery.MainForm StartMainForm()
        {
            global::DataRecovery.MainForm form = null;
            OnDialog<global::DataRecovery.Forms.Trial.frmTrial>(f => f.Close(), () =>
            {
                form = new global::DataRecovery.MainForm();
                form.Show();
            });
            return form;
        }

        public static void Next(global::DataRecovery.MainForm form)
        {
            form.Wizard.wizardControl.btnNext.PerformClick();
        }

        /// <summary>
        /// The controls of type T held by root, at any depth.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> Find<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (var inner in Find<T>(child)) yield return inner;
            }
        }

        /// <summary>
        /// A left click at x on a row of the tree, as the mouse gives it.
        /// </summary>
        public static void Click(TreeExplorer tree, int row, int x)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, row * tree.RowHeight + tree.RowHeight / 2, 0) });
        }

        /// <summary>
        /// Clicks the check box of the shown node, at level (0 for roots): its row is found by
        /// clicking rows past their controls.
        /// </summary>
        public static void ClickCheckBox(TreeExplorer tree, object node, int level)
        {
            for (var row = 0; row < 1000; row++)
            {
                Click(tree, row, 2000);
                if (tree.SelectedNode != null && tree.SelectedNode.Tag == node)
                {
                    Click(tree, row, (level + 1) * 16 + 5);
                    return;
                }
            }
            throw new InvalidOperationException("The node is not shown.");
        }

        /// <summary>
        /// Lets the message loop run until condition holds or the time is up.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Calls handle on each modal form of type T that opens while action runs, then closes it.
        /// </summary>
        public static void OnDialog<T>(Action<T> handle, Action action) where T : Form
        {
            var handled = new System.Collections.Generic.HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.OfType<T>().ToArray())
                {
                    if (!form.Visible || !handled.Add(form)) continue;
                    handle(form);
                    if (!form.IsDisposed && form.Visible) form.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }
    }
}
