using System;
using System.Collections.Generic;

namespace Extractor.HardDrive
{
    /// <summary>
    /// A disk or a partition of one, read from the file GetPath names, StartingOffset bytes in,
    /// Size bytes long.
    /// </summary>
    public class Drive
    {
        public FileSystem fileSystem;

        public ulong StartingOffset { get; protected set; }
        public ulong Size { get; protected set; }
        public int BytesPerSector { get; protected set; } = 512;

        public string GetPath()
        {
            throw new NotImplementedException();
        }

        public string GetDriveName()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The machine's drives: the partitions of the disks that DATARECOVERY_DISKS names.
        /// </summary>
        public static List<Drive> GetDrives()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A drive over a disk image file.
    /// </summary>
    public class ImageDrive : Drive
    {
        public ImageDrive(string file)
        {
            throw new NotImplementedException();
        }
    }
}
