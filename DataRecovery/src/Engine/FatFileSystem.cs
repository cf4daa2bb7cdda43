/*
 * Lays out a FAT volume from its boot sector: the reserved area, the FAT copies, the fixed root
 * directory (absent on FAT32) and the data area of clusters. The first FAT copy is loaded into
 * memory. Walk goes through the directories breadth-first from the root and adds every entry,
 * deleted ones included, to the base class's element table. Cluster chains followed through the
 * in-memory FAT give the byte runs of existing files and tell the base full scan which bytes to
 * skip. Detect checks the boot sector before the constructor is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Extractor.HardDrive
{
    /// <summary>
    /// A FAT12, FAT16 or FAT32 volume, as its boot sector describes it.
    /// </summary>
    internal class FatFileSystem : FileSystem
    {
        private readonly int bits;
        private readonly long clusters, rootPos, rootSize, rootCluster;
        private readonly byte[] fat;

        private FatFileSystem(string path, long offset, long size, byte[] b) : base(path, offset, size)
        {
            // These are standard boot-sector fields: 11 bytes per sector, 13 sectors per cluster,
            // 14 reserved sectors, 16 FAT count, 17 root entries, 19 and 32 total sectors, 22 and
            // 36 FAT size.
            sectorSize = (int)LE(b, 11, 2);
            clusterSize = sectorSize * b[13];
            long reserved = LE(b, 14, 2), total = LE(b, 19, 2), fatSize = LE(b, 22, 2);
            if (total == 0) total = LE(b, 32, 4);
            if (fatSize == 0) fatSize = LE(b, 36, 4);
            // The root directory follows the reserved sectors and all FAT copies. FAT32 has 0 root
            // entries, so rootSize is 0 and dataStart equals rootPos.
            rootPos = (reserved + b[16] * fatSize) * sectorSize;
            rootSize = LE(b, 17, 2) * 32;
            // The root is rounded up to whole sectors: 100 entries are 3200 bytes, which becomes
            // 3584 with 512-byte sectors.
            dataStart = rootPos + (rootSize + sectorSize - 1) / sectorSize * sectorSize;
            // Counted from dataStart to whichever ends first, the size the boot sector gives or
            // the drive. This can be 0 or less, which Detect rejects.
            clusters = (Math.Min(total * sectorSize, size) - dataStart) / clusterSize;
            // The type follows from the count of clusters alone.
            bits = clusters < 4085 ? 12 : clusters < 65525 ? 16 : 32;
            // On FAT12/16, cluster 0 stands for the fixed root area.
            rootCluster = bits == 32 ? LE(b, 44, 4) : 0;
            // Only the first FAT copy is kept, clipped to the volume after the reserved sectors
            // and never below 0 bytes.
            fat = new byte[Math.Max(0, Math.Min(fatSize * sectorSize, size - reserved * sectorSize))];
            using (var s = Open()) Read(s, reserved * sectorSize, fat, fat.Length);
        }

        /// <summary>
        /// The sector size a FAT boot sector gives, or 0 when it is not one.
        /// </summary>
        internal static int SectorSize(byte[] b)
        {
            long bps = LE(b, 11, 2);
            // The first byte must be a jump opcode, and the sector size a power of two from 512 to
            // 4096.
            return (b[0] == 0xEB || b[0] == 0xE9) && bps >= 512 && bps <= 4096 && (bps & (bps - 1)) == 0 ? (int)bps : 0;
        }

        internal static FileSystem Detect(string path, long offset, long size)
        {
            var b = ReadAt(path, offset, 512);
            long spc = b[13];
            // Sectors per cluster must be a power of two; reserved sectors, FAT count, FAT size
            // and total sectors (from either their 16- or 32-bit field) must be nonzero.
            if (SectorSize(b) == 0 || spc == 0 || (spc & (spc - 1)) != 0 ||
                LE(b, 14, 2) == 0 || b[16] == 0 || LE(b, 22, 2) + LE(b, 36, 4) == 0 || LE(b, 19, 2) + LE(b, 32, 4) == 0) return null;
            var fs = new FatFileSystem(path, offset, size, b);
            return fs.clusters > 0 ? fs : null;
        }

        protected override void Walk()
        {
            // Each queue item pairs a folder's element id with its first cluster, 0 meaning the
            // fixed root.
            var queue = new Queue<KeyValuePair<ulong, long>>();
            // A cluster is walked at most once, even when several entries point to it.
            var seen = new HashSet<long> { rootCluster };
            queue.Enqueue(new KeyValuePair<ulong, long>(RootDirectoryID, rootCluster));
            int done = 0;
            using (var s = Open())
            {
                while (queue.Count > 0 && !cancel)
                {
                    var dir = queue.Dequeue();
                    var d = new MemoryStream();
                    var buf = new byte[dir.Value == 0 ? rootSize : clusterSize];
                    // Chain(0) yields nothing, so a fixed root is read only from its area, while a
                    // FAT32 root goes through its chain.
                    if (dir.Value == 0) d.Write(buf, 0, Read(s, rootPos, buf, buf.Length));
                    foreach (var c in Chain(dir.Value)) d.Write(buf, 0, Read(s, Pos(c), buf, buf.Length));
                    Entries(d.ToArray(), dir.Key, queue, seen);
                    // ++done is applied before the divisor is read: with done becoming 3 and 1
                    // folder queued, this gives 300 / 4 = 75. The value can drop when new folders
                    // get queued.
                    Progress = 100 * ++done / (done + queue.Count);
                }
            }
        }

        private void Entries(byte[] d, ulong parent, Queue<KeyValuePair<ulong, long>> queue, HashSet<long> seen)
        {
            string longName = null;
            int sum = -1;
            // Entries are 32 bytes each; a first byte of 0 marks the end of the directory.
            for (int i = 0; i + 32 <= d.Length && d[i] != 0; i += 32)
            {
                int attr = d[i + 11];
                bool deleted = d[i] == 0xE5;
                // Attribute 0x0F marks a long-name piece. Each piece holds 13 UTF-16 characters at
                // the listed offsets, and byte 13 holds the checksum of the short name it belongs
                // to.
                if (attr == 0x0F)
                {
                    // Deleted pieces are dropped, so a deleted file keeps its short name.
                    if (deleted) continue;
                    var part = new StringBuilder();
                    foreach (int k in new[] { 1, 3, 5, 7, 9, 14, 16, 18, 20, 22, 24, 28, 30 })
                    {
                        int ch = d[i + k] | d[i + k + 1] << 8;
                        // 0x0000 ends the name and 0xFFFF pads the rest of the piece.
                        if (ch == 0 || ch == 0xFFFF) break;
                        part.Append((char)ch);
                    }
                    // Pieces are stored last first, and flag 0x40 marks the first one stored,
                    // which starts a new name. For example, "e.txt" then "a very long n" builds "a
                    // very long ne.txt".
                    longName = part + ((d[i] & 0x40) != 0 ? "" : longName);
                    sum = d[i + 13];
                    continue;
                }
                // Volume labels and dot entries are skipped, and any pending long name is dropped.
                if ((attr & 0x08) != 0 || d[i] == '.')
                {
                    longName = null;
                    continue;
                }
                // The 8-byte name and 3-byte extension are trimmed of trailing spaces; bits 0x08
                // and 0x10 of byte 12 ask for each part in lower case.
                string name = Short(d, i, 0, 8, 0x08), ext = Short(d, i, 8, 3, 0x10);
                // A leading 0x05 stands for a real first character 0xE5.
                if (d[i] == 0x05) name = (char)0xE5 + name.Substring(1);
                // A deleted entry's first byte is overwritten with 0xE5, so it is shown as "_".
                if (deleted) name = "_" + name.Substring(1);
                if (ext.Length > 0) name += "." + ext;
                int check = 0;
                // This is the rotate-right checksum over the 11 raw name bytes; + binds tighter
                // than &, so each step is (rotated + byte) & 0xFF.
                for (int k = 0; k < 11; k++) check = ((check & 1) << 7) + (check >> 1) + d[i + k] & 0xFF;
                // The long name is used only when its checksum matches this short entry.
                if (longName != null && !deleted && sum == check) name = longName;
                longName = null;
                bool folder = (attr & 0x10) != 0;
                // Folders get size 0; a file's size is at byte 28.
                var e = Add(parent, name, !folder, deleted, folder ? 0 : LE(d, i + 28, 4));
                // The low 16 bits of the first cluster are at byte 26, and on FAT32 the high 16
                // bits are at byte 20.
                e.Cluster = LE(d, i + 26, 2) | (bits == 32 ? LE(d, i + 20, 2) << 16 : 0);
                // Deleted folders are listed but their contents are not walked.
                if (folder && !deleted && seen.Add(e.Cluster)) queue.Enqueue(new KeyValuePair<ulong, long>(e.FileReference, e.Cluster));
            }
        }

        /// <summary>
        /// An existing file along its cluster chain; a deleted one, whose chain is gone, in a row
        /// from its first cluster.
        /// </summary>
        protected override IEnumerable<KeyValuePair<long, long>> Extents(FileSystemElement e)
        {
            // Elements with an Offset of 0 or more, folders, and clusters outside the data area go
            // to the base rule.
            if (e.Offset >= 0 || !e.IsFile || e.Cluster < 2 || e.Cluster >= clusters + 2) return base.Extents(e);
            // Size bytes are read in one run from the first cluster.
            if (e.IsDeleted) return new[] { new KeyValuePair<long, long>(Pos(e.Cluster), e.Size) };
            // Runs are whole clusters; RecoverFile stops at the element's Size.
            return Chain(e.Cluster).Select(c => new KeyValuePair<long, long>(Pos(c), clusterSize));
        }

        protected override bool InUse(long p)
        {
            // Example: with dataStart 16384 and clusters of 4096 bytes, p = 24576 falls in cluster
            // 4.
            long c = 2 + (p - dataStart) / clusterSize;
            // Any nonzero FAT value counts as in use, end and bad-cluster markers included.
            return p >= dataStart && c < clusters + 2 && Next(c) != 0;
        }

        private IEnumerable<long> Chain(long c)
        {
            // Stops at a value below 2 or past the last cluster (end markers are large), and after
            // clusters steps so that a looped chain still ends.
            for (long n = 0; c >= 2 && c < clusters + 2 && n < clusters; n++, c = Next(c)) yield return c;
        }

        private long Next(long c)
        {
            // FAT12 entries take 1.5 bytes: cluster 3 reads 16 bits at byte 4 and keeps the top
            // 12, while cluster 2 reads at byte 3 and keeps the low 12.
            long i = bits == 12 ? c * 3 / 2 : c * bits / 8;
            // An entry beyond the loaded FAT reads as 0, meaning free.
            if (i + bits / 8 > fat.Length || i + 2 > fat.Length) return 0;
            long v = LE(fat, (int)i, bits == 32 ? 4 : 2);
            // FAT32 entries use only their low 28 bits.
            return bits == 12 ? ((c & 1) != 0 ? v >> 4 : v & 0xFFF) : bits == 16 ? v : v & 0x0FFFFFFF;
        }

        private long Pos(long cluster)
        {
            // Cluster 2 is the first one in the data area.
            return dataStart + (cluster - 2) * clusterSize;
        }

        private static string Short(byte[] d, int i, int start, int length, int lowerCase)
        {
            var s = new string(Enumerable.Range(i + start, length).Select(k => (char)d[k]).ToArray()).TrimEnd();
            return (d[i + 12] & lowerCase) != 0 ? s.ToLower() : s;
        }

        private static long LE(byte[] b, int i, int n)
        {
            long v = 0;
            // Little-endian: the byte at i + n - 1 is most significant.
            for (int k = n - 1; k >= 0; k--) v = v << 8 | b[i + k];
            return v;
        }
    }
}
