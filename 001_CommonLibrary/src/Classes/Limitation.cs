using System;

namespace CommonLibrary.Classes
{
    /// <summary>
    /// The terms of the trial.
    /// </summary>
    public static class Limitation
    {
        /// <summary>
        /// The largest file the trial recovers, in bytes.
        /// </summary>
        public static long ls
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The length of the trial, in days.
        /// </summary>
        public static int ld
        {
            get { throw new NotImplementedException(); }
        }

        public static int LeftDays
        {
            get { throw new NotImplementedException(); }
        }
    }
}
