using CommonLibrary.BaseClasses;

namespace DataRecovery
{
    public class Settings : BaseSettings<Settings>
    {
        public bool IsShowSplash { get; set; } = true;

        /// <summary>
        /// The full scan looks at every sector rather than at every cluster.
        /// </summary>
        public bool FullScanSectors { get; set; }
    }
}
