using System;
using CommonLibrary.BaseClasses;

namespace CommonLibrary.Classes
{
    public class TrialSettings : BaseSettings<TrialSettings>
    {
        /// <summary>
        /// The date of the first run; the trial's days count from it.
        /// </summary>
        public DateTime FirstRun { get; set; }
    }

    /// <summary>
    /// The terms of the trial.
    /// </summary>
    public static class Limitation
    {
        /// <summary>
        /// The largest file the trial recovers, in bytes.
        /// </summary>
        public const long ls = 1024 * 1024;

        /// <summary>
        /// The length of the trial, in days.
        /// </summary>
        public const int ld = 30;

        /// <summary>
        /// Days left of the trial, counted from the first run, which is stored on first use. A
        /// first run after today does not lengthen it.
        /// </summary>
        public static int LeftDays
        {
            get
            {
                var settings = TrialSettings.GetSettings();
                if (settings.FirstRun == default(DateTime))
                {
                    settings.FirstRun = DateTime.Today;
                    settings.Save();
                }
                return Math.Min(ld, ld - (int)(DateTime.Today - settings.FirstRun.Date).TotalDays);
            }
        }
    }
}
