using System;
using System.Windows.Forms;

namespace CommonLibrary.Components
{
    public static class ControlSafeInvoker
    {
        /// <summary>
        /// Runs method on the thread of control: at once when already there, else through Invoke
        /// (wait) or BeginInvoke. Nothing runs when the control has no handle or is disposed.
        /// </summary>
        public static void SafeInvoke(Control control, Delegate method, bool wait)
        {
            if (control == null || control.IsDisposed || !control.IsHandleCreated)
            {
                return;
            }
            if (!control.InvokeRequired)
            {
                method.DynamicInvoke();
            }
            else if (wait)
            {
                control.Invoke(method);
            }
            else
            {
                control.BeginInvoke(method);
            }
        }
    }
}
