/*
 * Totals the counts and bytes of existing and deleted files for each extension, taken from all
 * file elements of a FileSystem, including any the full scan added under Raw. The constructor does
 * all the work once, so a later scan is not reflected; GetStatistic then gives the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extractor.HardDrive;

namespace DataRecovery.Classes
{
    /// <summary>
    /// Counts and bytes of existing and deleted files per extension of a scanned file system.
    /// </summary>
    public class Statistic
    {
        public class StatisticExt
        {
            public string ext;
            public int countExists;
            public int countDeleted;
            public long sizeExists;
            public long sizeDeleted;
        }

        /// <summary>
        /// Largest per-extension value of each total; all stay 0 when there are no files.
        /// </summary>
        public int maxExistsCount;
        public long maxExistsSize;
        public int maxDeletedCount;
        public long maxDeletedSize;

        private readonly Dictionary<string, StatisticExt> exts = new Dictionary<string, StatisticExt>();

        public Statistic(FileSystem fileSystem)
        {
            foreach (var e in fileSystem.GetFileSystemElements().Values.Where(x => x.IsFile))
            {
                StatisticExt s;
                // The first file of an extension creates its row; files without a dot share the
                // row whose ext is "".
                if (!exts.TryGetValue(e.Extension, out s)) exts[e.Extension] = s = new StatisticExt { ext = e.Extension };
                if (e.IsDeleted)
                {
                    s.countDeleted++;
                    s.sizeDeleted += e.Size;
                }
                else
                {
                    s.countExists++;
                    s.sizeExists += e.Size;
                }
            }
            foreach (var s in exts.Values)
            {
                // Taken per column, so the four maxima may come from different extensions.
                maxExistsCount = Math.Max(maxExistsCount, s.countExists);
                maxExistsSize = Math.Max(maxExistsSize, s.sizeExists);
                maxDeletedCount = Math.Max(maxDeletedCount, s.countDeleted);
                maxDeletedSize = Math.Max(maxDeletedSize, s.sizeDeleted);
            }
        }

        /// <summary>
        /// One row per extension, in the order of the extensions.
        /// </summary>
        public List<StatisticExt> GetStatistic()
        {
            // Sorted with the default string comparer, which is culture-sensitive.
            return exts.Values.OrderBy(s => s.ext).ToList();
        }
    }
}
