using System;
using System.Collections.Generic;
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

        public int maxExistsCount;
        public long maxExistsSize;
        public int maxDeletedCount;
        public long maxDeletedSize;

        public Statistic(FileSystem fileSystem)
        {
            throw new NotImplementedException();
        }

        public List<StatisticExt> GetStatistic()
        {
            throw new NotImplementedException();
        }
    }
}
