/*
 * Holds one volume's element table: element 0 sits on top with the Root, Lost, Meta and Raw
 * folders under it. A subclass's Walk fills the table during FastScan, and FullScan adds the files
 * it finds by signature headers under Raw. FullScan then builds a second tree, fullScan, that
 * groups every file by category and extension. RecoverFile copies an element's bytes along the
 * runs that Extents gives, which subclasses override. All volume reads go through Read, which
 * turns volume offsets into file offsets and stops at the volume end. Scans and recovery poll
 * separate volatile stop flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CommonLibrary.Helpers;
using DataRecovery.Classes;
using LogLibrary;

namespace Extractor.HardDrive
{
    /// <summary>
    /// The file system of a drive and what its scans found, as elements keyed by id.
    /// </summary>
    public class FileSystem
    {
        /// <summary>
        /// These match the order in which Reset creates the folders: the top element is 0, then
        /// Root 1, Lost 2, Meta 3, Raw 4.
        /// </summary>
        public static ulong LostDirectoryID = 2;
        public static ulong MetaDirectoryID = 3;
        public static ulong RawDirectoryID = 4;

        public ulong RootDirectoryID = 1;

        /// <summary>
        /// The type tree, made by the full scan; null until one ran.
        /// </summary>
        public Dictionary<ulong, FileSystemElement> fullScan;

        /// <summary>
        /// How many files the scans found.
        /// </summary>
        public long Files { get; protected set; }

        /// <summary>
        /// Bytes read by the running RecoverFile.
        /// </summary>
        public long RecoveredProgress { get; protected set; }

        /// <summary>
        /// Percent done of the running scan.
        /// </summary>
        public int Progress { get; protected set; }

        /// <summary>
        /// The volume lies size bytes long, offset bytes into the file at path.
        /// </summary>
        protected readonly string path;
        protected readonly long offset, size;
        /// <summary>
        /// The full scan's grid: clusters of clusterSize from dataStart, or sectors.
        /// </summary>
        protected long dataStart;
        /// <summary>
        /// UnknownFS keeps these values; FatFileSystem sets its own.
        /// </summary>
        protected int sectorSize = 512, clusterSize = 512;
        /// <summary>
        /// Shared by both scans and by Find; recoverCancel is separate, so stopping a recovery does
        /// not stop a scan.
        /// </summary>
        protected volatile bool cancel;
        private volatile bool recoverCancel;
        /// <summary>
        /// Makes FullScan run FastScan first on a volume that was never walked.
        /// </summary>
        private bool scanned;
        private ulong nextId;
        private readonly Dictionary<ulong, FileSystemElement> elements = new Dictionary<ulong, FileSystemElement>();
        // Type folders get ids apart from the ordinary tree's, whose file ids they hold.
        private const ulong TypeBase = 1UL << 62;

        internal FileSystem(string path, long offset, long size)
        {
            this.path = path;
            this.offset = offset;
            this.size = size;
            // Reset runs here so the fixed folders exist before any Add, which needs its parent in
            // the table.
            Reset();
        }

        public static FileSystem GetFileSystem(string path, long offset, long size, bool scan)
        {
            FileSystem fs;
            try
            {
                // A volume that FAT detection rejects becomes UnknownFS; an exception during
                // detection is logged and gives null.
                fs = FatFileSystem.Detect(path, offset, size) ?? new UnknownFS(path, offset, size);
            }
            catch (Exception exc)
            {
                Log.Write(exc);
                return null;
            }
            // The scan runs on the caller's thread before this returns.
            if (scan) fs.FastScan();
            return fs;
        }

        public Dictionary<ulong, FileSystemElement> GetFileSystemElements()
        {
            return elements;
        }

        public FileSystemElement GetFileSystemElement(ulong id)
        {
            FileSystemElement e;
            return elements.TryGetValue(id, out e) ? e : null;
        }

        public FileSystemElement GetTypeSystemElement(ulong id)
        {
            FileSystemElement e;
            return fullScan != null && fullScan.TryGetValue(id, out e) ? e : null;
        }

        /// <summary>
        /// Walks the directory tree and lists existing and deleted files and folders.
        /// </summary>
        public virtual void FastScan()
        {
            cancel = false;
            Progress = 0;
            // The type tree holds ids of the old elements, so it is dropped along with them.
            fullScan = null;
            Reset();
            Walk();
            // Sums up the counts from element 0 down, using the element table as the tree.
            Totals(elements, elements[0]);
            scanned = true;
            Progress = 100;
        }

        protected virtual void Walk()
        {
        }

        /// <summary>
        /// Searches the drive for the headers of the signatures SignaturesHelper holds.
        /// </summary>
        public void FullScan()
        {
            if (!scanned) FastScan();
            cancel = false;
            Progress = 0;
            var raw = elements[RawDirectoryID];
            // Only earlier raw finds are removed; nextId is not reset, so new finds get fresh ids.
            foreach (var id in raw.Files) elements.Remove(id);
            Files -= raw.Files.Count;
            raw.Files.Clear();
            raw.Deleted.Clear();
            var sigs = SignaturesHelper.Active();
            // The search grid is either sectors or clusters, depending on a setting.
            int step = DataRecovery.Settings.GetSettings().FullScanSectors ? sectorSize : clusterSize;
            // head is the furthest reach of any header, so a match starting near the end of a
            // chunk still has its bytes in the buffer. For example, a header at offset 4 of 8
            // bytes gives head 12 and a buffer of 1048588 bytes.
            int chunk = 1 << 20, head = sigs.Count == 0 ? 0 : sigs.Max(g => g.headerOffset + g.header.Length);
            var buf = new byte[chunk + head];
            using (var s = Open())
            {
                for (long pos = dataStart, next; pos < size && sigs.Count > 0 && !cancel; pos = next)
                {
                    int n = Read(s, pos, buf, buf.Length);
                    // Zeroes the part of the buffer not read this time, so bytes left from the
                    // previous chunk cannot match.
                    Array.Clear(buf, n, buf.Length - n);
                    next = pos + chunk;
                    for (long p = pos; p < next && p < size && !cancel; p += step)
                    {
                        // Active lists the longest headers first, so the first match is the most
                        // specific one.
                        var sig = InUse(p) ? null : sigs.FirstOrDefault(g => g.Match(buf, (int)(p - pos)));
                        if (sig == null) continue;
                        bool exact;
                        long length = RawLength(s, p, sig, out exact);
                        // Names run 00001.jpg, 00002.png and so on, in the order found; each find
                        // counts as deleted.
                        var e = Add(RawDirectoryID, string.Format("{0:D5}.{1}", raw.Files.Count + 1, sig.extension), true, true, length);
                        e.Offset = p;
                        e.SignatureID = sig.ID;
                        // A file whose end is known is not searched again for headers inside it.
                        if (exact && length > step)
                        {
                            // The outer loop resumes past the file, rounded up to the grid: p
                            // 8192, length 10000 and step 4096 give next 20480.
                            next = p + (length + step - 1) / step * step;
                            break;
                        }
                    }
                    // Kept at or below 100 by clipping next to size, and guarded against a zero
                    // divisor.
                    Progress = (int)(100 * (Math.Min(next, size) - dataStart) / Math.Max(1, size - dataStart));
                }
            }
            var tree = new Dictionary<ulong, FileSystemElement>();
            // Folders are found by name under "All", and their Files lists hold ids from the
            // element table.
            var root = tree[0] = new FileSystemElement { Name = "All", Extension = "" };
            ulong typeId = TypeBase;
            foreach (var e in elements.Values.Where(x => x.IsFile).ToList())
            {
                // A category folder, then an extension folder inside it, are made the first time
                // they are needed.
                var category = Folder(tree, root, ExtensionsHelper.GetDescription(e.Extension).Category, ref typeId);
                Folder(tree, category, e.Extension, ref typeId).Files.Add(e.FileReference);
            }
            // Totals looks deleted state up in the element table, which works because the type
            // tree's files are element ids.
            Totals(tree, root);
            fullScan = tree;
            Progress = 100;
        }

        /// <summary>
        /// Stops the running scan.
        /// </summary>
        public void Cancel()
        {
            cancel = true;
        }

        /// <summary>
        /// Reads up to size bytes of the element into file, or into data when file is null.
        /// </summary>
        public void RecoverFile(FileSystemElement element, string file, out MemoryStream data, long size)
        {
            recoverCancel = false;
            RecoveredProgress = 0;
            data = file == null ? new MemoryStream() : null;
            // The size parameter hides the volume size field in this method, but Read still clips
            // with the field.
            long left = Math.Min(size, element.Size);
            var buf = new byte[65536];
            // The file is created, or emptied, even when the element yields no runs.
            using (var output = file == null ? null : File.Create(file))
            using (var s = Open())
            {
                Stream target = (Stream)output ?? data;
                foreach (var run in Extents(element))
                {
                    for (long p = run.Key, end = run.Key + run.Value; p < end && left > 0 && !recoverCancel; )
                    {
                        int n = Read(s, p, buf, (int)Math.Min(buf.Length, Math.Min(end - p, left)));
                        // A read of 0 bytes means the volume has ended, and the copy stops.
                        if (n <= 0) left = 0;
                        target.Write(buf, 0, n);
                        p += n;
                        left -= n;
                        RecoveredProgress += n;
                    }
                    if (left <= 0 || recoverCancel) break;
                }
            }
            // Rewound so the caller can read the data from the start.
            if (data != null) data.Position = 0;
        }

        public void RecoverFileCancel()
        {
            recoverCancel = true;
        }

        /// <summary>
        /// The runs of bytes (offset in the volume, length) that hold the element.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<long, long>> Extents(FileSystemElement e)
        {
            // Only elements with an Offset, such as raw finds, yield a run; all others yield
            // nothing.
            if (e.Offset >= 0) yield return new KeyValuePair<long, long>(e.Offset, e.Size);
        }

        /// <summary>
        /// Whether the full scan skips the volume's byte p as part of a file in use.
        /// </summary>
        protected virtual bool InUse(long p)
        {
            return false;
        }

        protected FileSystemElement Add(ulong parent, string name, bool isFile, bool deleted, long length)
        {
            var e = New(name);
            e.IsFile = isFile;
            e.IsDeleted = deleted;
            e.Size = length;
            // The lowercased text after the last dot, so "archive.tar.GZ" gives "gz"; folders get
            // "".
            e.Extension = isFile && name.Contains(".") ? name.Substring(name.LastIndexOf('.') + 1).ToLower() : "";
            // The parent must already exist, or this throws.
            var folder = elements[parent];
            (isFile ? folder.Files : folder.Folders).Add(e.FileReference);
            // Deleted tracks deleted entries of both kinds, so a folder with only deleted
            // subfolders still counts as including deleted items.
            if (deleted) folder.Deleted.Add(e.FileReference);
            if (isFile) Files++;
            return e;
        }

        private FileSystemElement New(string name)
        {
            var e = new FileSystemElement { Name = name, Extension = "", FileReference = nextId++ };
            return elements[e.FileReference] = e;
        }

        private void Reset()
        {
            elements.Clear();
            nextId = 0;
            Files = 0;
            var top = New("");
            // Fixes the ids that the static and RootDirectoryID fields rely on.
            foreach (var name in new[] { "Root", "Lost", "Meta", "Raw" }) top.Folders.Add(New(name).FileReference);
        }

        private static FileSystemElement Folder(Dictionary<ulong, FileSystemElement> tree, FileSystemElement parent, string name, ref ulong id)
        {
            // Reuses a child with the same name, found by a linear search.
            foreach (var f in parent.Folders)
                if (tree[f].Name == name) return tree[f];
            var e = tree[id] = new FileSystemElement { Name = name, Extension = "", FileReference = id };
            parent.Folders.Add(id++);
            return e;
        }

        private void Totals(Dictionary<ulong, FileSystemElement> tree, FileSystemElement f)
        {
            // Counts the files held directly, then adds each subfolder's totals recursively.
            f.TotalFiles = f.Files.Count;
            f.TotalDeletedFiles = f.Files.Count(id => elements[id].IsDeleted);
            f.IsIncludeDeleted = f.Deleted.Count > 0 || f.TotalDeletedFiles > 0;
            foreach (var c in f.Folders.Select(id => tree[id]))
            {
                Totals(tree, c);
                f.TotalFiles += c.TotalFiles;
                f.TotalDeletedFiles += c.TotalDeletedFiles;
                f.IsIncludeDeleted |= c.IsIncludeDeleted;
            }
        }

        /// <summary>
        /// The length of a file the full scan found at p: from its end marker or length field,
        /// else (exact false) the signature's maximum.
        /// </summary>
        private long RawLength(Stream s, long p, Signatures.FileSignatures sig, out bool exact)
        {
            // The length can never exceed the signature's maximum or what is left of the volume.
            long limit = Math.Min(sig.maxSize, size - p), end = -1;
            // For example, "le4@4*2+8" reads 4 bytes at p+4 into an 8-byte buffer whose other
            // bytes stay 0; a value of 100 gives end p + 100*2 + 8, a length of 208.
            var m = Regex.Match(sig.lengthRule, @"^le(\d)@(\d+)(?:\*(\d+))?(?:\+(\d+))?$");
            if (m.Success)
            {
                var b = new byte[8];
                Read(s, p + int.Parse(m.Groups[2].Value), b, int.Parse(m.Groups[1].Value));
                end = p + BitConverter.ToInt64(b, 0) * (m.Groups[3].Success ? long.Parse(m.Groups[3].Value) : 1) + (m.Groups[4].Success ? long.Parse(m.Groups[4].Value) : 0);
            }
            else if (sig.lengthRule.StartsWith("="))
            {
                var hex = sig.lengthRule.Substring(1);
                // The search starts after the header, and Find returns the position after the
                // marker, so the marker is part of the file.
                end = Find(s, p + sig.headerOffset + sig.header.Length, p + limit, Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray());
            }
            else if (sig.lengthRule == "jpg")
            {
                // Segments are skipped by their lengths up to the scan, so an end marker in a
                // thumbnail does not count.
                var b = new byte[4];
                long q = p + 2;
                while (q < p + limit && Read(s, q, b, 4) == 4 && b[0] == 0xFF && b[1] != 0xDA) q += 2 + (b[2] << 8 | b[3]);
                end = Find(s, q, p + limit, new byte[] { 0xFF, 0xD9 });
            }
            else if (sig.lengthRule == "gif") end = GifEnd(s, p);
            else if (sig.lengthRule == "box") end = BoxEnd(s, p, p + limit);
            // A missing end (-1) or one beyond limit falls back to limit, with exact false.
            exact = end > p && end - p <= limit;
            return exact ? end - p : limit;
        }

        private long GifEnd(Stream s, long p)
        {
            int flags = Byte(s, p + 10), b, n;
            // The 13 header bytes are followed by a global color table when flag 0x80 is set, 3 <<
            // (n+1) bytes long: flags 0xF7 give 768.
            long q = p + 13 + ((flags & 0x80) != 0 ? 3 << ((flags & 7) + 1) : 0);
            while ((b = Byte(s, q)) != 0x3B)
            {
                // An extension skips its introducer and label, then its sub-blocks. An image skips
                // a 10-byte descriptor, 1 code-size byte and any local table.
                if (b == 0x21) q += 2;
                else if (b == 0x2C && (flags = Byte(s, q + 9)) >= 0) q += 11 + ((flags & 0x80) != 0 ? 3 << ((flags & 7) + 1) : 0);
                else return -1;
                while ((n = Byte(s, q)) > 0) q += n + 1;
                if (n < 0) return -1;
                q++;
            }
            // The 0x3B trailer is included.
            return q + 1;
        }

        /// <summary>
        /// The end of the top-level boxes of an ISO media (QuickTime, MPEG-4) file.
        /// </summary>
        private long BoxEnd(Stream s, long p, long limit)
        {
            var b = new byte[16];
            long q = p;
            // Each box starts with a 4-byte big-endian size and a 4-character type; the walk stops
            // at a type that is not letters, digits or spaces.
            while (q < limit && Read(s, q, b, 16) >= 8 && b.Skip(4).Take(4).All(c => c == 32 || char.IsLetterOrDigit((char)c)))
            {
                long n = b.Take(4).Aggregate(0L, (v, c) => v << 8 | c);
                // Size 1 means a 64-bit size follows at byte 8.
                if (n == 1) n = b.Skip(8).Aggregate(0L, (v, c) => v << 8 | c);
                // Size 0 (runs to the end) or any size below 8 stops the walk.
                if (n < 8) break;
                q += n;
            }
            // Can end past limit, and RawLength then falls back to limit.
            return q;
        }

        private long Find(Stream s, long from, long end, byte[] pattern)
        {
            var buf = new byte[65536];
            // Windows overlap by pattern length minus 1, so a marker across two reads is still
            // found.
            for (long q = from; q < end && !cancel; q += buf.Length - pattern.Length + 1)
            {
                int n = Read(s, q, buf, (int)Math.Min(buf.Length, end - q));
                for (int i = 0; i + pattern.Length <= n; i++)
                {
                    int k = 0;
                    while (k < pattern.Length && buf[i + k] == pattern[k]) k++;
                    if (k == pattern.Length) return q + i + k;
                }
                // A short read means end or the volume end has been reached.
                if (n < buf.Length) break;
            }
            return -1;
        }

        private int Byte(Stream s, long p)
        {
            var b = new byte[1];
            return Read(s, p, b, 1) == 1 ? b[0] : -1;
        }

        protected Stream Open()
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        /// <summary>
        /// Reads count bytes at the volume's byte p, no further than its end; gives the number read.
        /// </summary>
        protected int Read(Stream s, long p, byte[] buf, int count)
        {
            int done = 0;
            // Clipped to the bytes before the volume end; count becomes 0 at or past it.
            count = (int)Math.Max(0, Math.Min(count, size - p));
            s.Seek(offset + p, SeekOrigin.Begin);
            // Loops because Stream.Read may return fewer bytes than asked.
            for (int n; done < count && (n = s.Read(buf, done, count - done)) > 0; ) done += n;
            return done;
        }

        internal static byte[] ReadAt(string file, long p, int count)
        {
            var buf = new byte[count];
            using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                s.Seek(p, SeekOrigin.Begin);
                // A single Read is done; any bytes it does not fill stay 0.
                s.Read(buf, 0, count);
            }
            return buf;
        }
    }

    /// <summary>
    /// A drive whose file system is not known: only a full scan finds files on it.
    /// </summary>
    public class UnknownFS : FileSystem
    {
        /// <summary>
        /// There is no Walk here, so FastScan leaves only the fixed folders, and files come from
        /// FullScan.
        /// </summary>
        internal UnknownFS(string path, long offset, long size) : base(path, offset, size)
        {
        }
    }
}
