/*
 * Models a disk or one of its partitions as a byte range of a file. GetDrives takes disk paths
 * from an environment variable, reads each disk's first sector as an MBR and makes one Drive per
 * usable primary entry, or one Drive for the whole disk when no usable table is found. Each Drive
 * reads the first sector of its own range to pick up a FAT sector size. ImageDrive treats a whole
 * image file as a single unpartitioned drive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonLibrary.Helpers;
using LogLibrary;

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

        private readonly string path;
        private readonly int partition;

        protected Drive(string path, ulong offset, ulong size, int partition)
        {
            this.path = path;
            this.partition = partition;
            StartingOffset = offset;
            Size = size;
            // A failed read is logged and leaves BytesPerSector at 512.
            try
            {
                // A FAT boot sector says its sector size; other disks keep 512.
                int bps = FatFileSystem.SectorSize(FileSystem.ReadAt(path, (long)offset, 512));
                if (bps > 0) BytesPerSector = bps;
            }
            catch (Exception exc) { Log.Write(exc); }
        }

        public string GetPath()
        {
            return path;
        }

        public string GetDriveName()
        {
            // Partition 0 means the whole disk, and the partition number is then left out of the
            // text.
            return string.Format(partition > 0 ? "{0}, partition {1} ({2})" : "{0} ({2})", Path.GetFileName(path), partition, Utils.SizeToStr((long)Size));
        }

        /// <summary>
        /// The machine's drives: the partitions of the disks that DATARECOVERY_DISKS names.
        /// </summary>
        public static List<Drive> GetDrives()
        {
            var drives = new List<Drive>();
            // The value is split on the platform path separator; when the variable is unset, no
            // drives are listed.
            var disks = (Environment.GetEnvironmentVariable("DATARECOVERY_DISKS") ?? "").Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var disk in disks)
            {
                try
                {
                    long length = new FileInfo(disk).Length;
                    var mbr = FileSystem.ReadAt(disk, 0, 512);
                    var parts = new List<Drive>();
                    // 0x55 0xAA at bytes 510 and 511 is the MBR boot signature.
                    bool table = mbr[510] == 0x55 && mbr[511] == 0xAA;
                    for (int i = 0; i < 4; i++)
                    {
                        // The four 16-byte entries start at byte 446: byte 4 is the type, and
                        // bytes 8 and 12 hold the start sector and sector count.
                        int entry = 446 + 16 * i;
                        long lba = BitConverter.ToUInt32(mbr, entry + 8), count = BitConverter.ToUInt32(mbr, entry + 12);
                        // The status byte must be 0x00 or 0x80; any other value means the sector
                        // is not treated as a partition table.
                        table &= (mbr[entry] & 0x7F) == 0;
                        // Sectors are taken as 512 bytes. For example, lba 2048 and count 1000
                        // give offset 1048576 and size 512000, and the entry is kept only if that
                        // range ends within the disk.
                        if (mbr[entry + 4] != 0 && lba > 0 && count > 0 && (lba + count) * 512 <= length)
                            parts.Add(new Drive(disk, (ulong)lba * 512, (ulong)count * 512, i + 1));
                    }
                    // Without a valid table or any usable entry, the disk is listed once as
                    // partition 0.
                    drives.AddRange(table && parts.Count > 0 ? parts : new List<Drive> { new Drive(disk, 0, (ulong)length, 0) });
                }
                catch (Exception exc) { Log.Write(exc); }
            }
            return drives;
        }
    }

    /// <summary>
    /// A drive over a disk image file.
    /// </summary>
    public class ImageDrive : Drive
    {
        /// <summary>
        /// Reads the file's length when the drive is built, so a missing file throws here.
        /// </summary>
        public ImageDrive(string file) : base(file, 0, (ulong)new FileInfo(file).Length, 0)
        {
        }
    }
}
