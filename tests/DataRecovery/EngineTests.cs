/*
 * Exercises the recovery engine on small disk images built by shell scripts. It covers signature
 * loading and detection, a fast scan of a FAT12 volume with a deleted file, and full scans of a
 * reformatted FAT32 volume and of data with no file system. It also covers partitions read from a
 * hand-written MBR. Each test gets its own temporary folder, made by the field initializer and
 * deleted in Dispose. Images reach the engine through DATARECOVERY_DISKS, which Drive.GetDrives
 * lists, or as a path given to FileSystem.GetFileSystem; Child and Recover walk the tree and pull
 * bytes back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DataRecovery.Classes;
using Extractor.HardDrive;
using Xunit;
using Settings = DataRecovery.Settings;

namespace Tests
{
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test
        /// creates and removes its own folder.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dr-engine-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private byte[] Picture(string name, ImageFormat format, int width)
        {
            return Tests.Disk.Picture(dir, name, format, width);
        }

        // Runs a shell script in the test's folder; $i is disk.img there.
        private string Disk(string script)
        {
            return Tests.Disk.Make(dir, script);
        }

        private static FileSystemElement Child(FileSystem fs, FileSystemElement folder, string name)
        {
            // Both folder and file IDs are searched; Single throws if the name is missing or
            // repeated.
            return folder.Folders.Concat(folder.Files).Select(fs.GetFileSystemElement).Single(e => e.Name == name);
        }

        private static byte[] Recover(FileSystem fs, FileSystemElement e)
        {
            MemoryStream data;
            // No target path and no size cap, so the bytes come back only in the MemoryStream.
            fs.RecoverFile(e, null, out data, long.MaxValue);
            return data.ToArray();
        }

        [Fact]
        public void MainFormLoadsThePhotoAndVideoSignatures()
        {
            Ui.Run(() =>
            {
                Ui.StartMainForm();
                // Subset: the eight extensions must be among the loaded ones, and others may be
                // loaded too.
                Assert.Subset(new HashSet<string>(Signatures.SignaturesList.Values.Select(s => s.extension)), new HashSet<string> { "jpg", "png", "gif", "bmp", "tif", "avi", "mov", "mp4" });
                var jpg = SignatureTypeDetect.GetFileType(new MemoryStream(Picture("a.jpg", ImageFormat.Jpeg, 8)), null);
                Assert.Equal("jpg", jpg.extension);
                // An all-zero buffer matches no signature and gives ID -1.
                Assert.Equal(-1, SignatureTypeDetect.GetFileType(new MemoryStream(new byte[100]), null).ID);
            });
        }

        [Fact]
        public void FastScanListsExistingAndDeletedFilesAndRecoversThem()
        {
            Ui.Run(() =>
            {
                var png = Picture("lake.png", ImageFormat.Png, 60);
                var jpg = Picture("PIC2.JPG", ImageFormat.Jpeg, 90);
                var bmp = Picture("top.bmp", ImageFormat.Bmp, 10);
                // FAT12 with 4-sector clusters: PIC2.JPG is copied and then deleted, lake.png is
                // stored under a long name with a space, and top.bmp sits in the root.
                Environment.SetEnvironmentVariable("DATARECOVERY_DISKS", Disk("truncate -s 4M $i; mkfs.vfat -F 12 -s 4 $i; mmd -i $i ::/DCIM; " +
                    "mcopy -i $i PIC2.JPG ::/DCIM/; mcopy -i $i lake.png \"::/DCIM/Holiday photo.png\"; mcopy -i $i top.bmp ::/; mdel -i $i ::/DCIM/PIC2.JPG"));
                // Only this one image is listed, and an image without a partition table starts at
                // offset 0.
                var drive = Drive.GetDrives().Single();
                Assert.Equal(0UL, drive.StartingOffset);
                var fs = FileSystem.GetFileSystem(drive.GetPath(), (long)drive.StartingOffset, (long)drive.Size, true);
                Assert.IsNotType<UnknownFS>(fs);
                var root = fs.GetFileSystemElement(fs.RootDirectoryID);
                // Element 0 sits above the root and lists the root directory among its folders.
                Assert.Contains(fs.RootDirectoryID, fs.GetFileSystemElement(0).Folders);
                var dcim = Child(fs, root, "DCIM");
                var photo = Child(fs, dcim, "Holiday photo.png");
                // The deleted entry is expected with its first character shown as an underscore,
                // so it is looked up as _IC2.JPG.
                var deleted = Child(fs, dcim, "_IC2.JPG");
                Assert.True(deleted.IsDeleted && !photo.IsDeleted && photo.Extension == "png" && root.IsIncludeDeleted);
                Assert.Equal(new long[] { png.Length, jpg.Length, bmp.Length }, new[] { photo.Size, deleted.Size, Child(fs, root, "top.bmp").Size });
                Assert.Equal(new[] { deleted.FileReference }, dcim.Deleted);
                // Files counts the deleted file too: two live files plus one deleted make three.
                Assert.Equal(new long[] { 3, 3, 1 }, new[] { fs.Files, root.TotalFiles, root.TotalDeletedFiles });
                Assert.Equal(png, Recover(fs, photo));
                Assert.Equal(jpg, Recover(fs, deleted));
                var file = Path.Combine(dir, "out.png");
                MemoryStream none;
                // With a limit of 1000, only the first 1000 bytes reach the file.
                fs.RecoverFile(photo, file, out none, 1000);
                Assert.Equal(png.Take(1000), File.ReadAllBytes(file));

                var stat = new Statistic(fs).GetStatistic();
                // One row per extension, ordered by name as bmp, jpg, png; stat[1] is jpg, whose
                // size is all on the deleted side.
                Assert.Equal(new[] { "bmp:1/0", "jpg:0/1", "png:1/0" }, stat.Select(s => s.ext + ":" + s.countExists + "/" + s.countDeleted));
                Assert.Equal(new long[] { 0, jpg.Length }, new[] { stat[1].sizeExists, stat[1].sizeDeleted });
            });
        }

        [Fact]
        public void FullScanOfAReformattedFat32FindsThePicturesByType()
        {
            Ui.Run(() =>
            {
                var pictures = new[] { Picture("a.jpg", ImageFormat.Jpeg, 70), Picture("b.png", ImageFormat.Png, 50), Picture("c.gif", ImageFormat.Gif, 40), Picture("d.bmp", ImageFormat.Bmp, 30) };
                // Formatting again after the copy drops the directory entries, so the pictures can
                // only be found by their signatures.
                var image = Disk("truncate -s 34M $i; mkfs.vfat -F 32 -s 1 $i; mcopy -i $i a.jpg b.png c.gif d.bmp ::/; mkfs.vfat -F 32 -s 1 $i");
                // Scanning cluster by cluster is enough here, since each picture starts at a
                // cluster of one sector.
                Settings.GetSettings().FullScanSectors = false;
                SignaturesHelper.Init(null);
                var fs = FileSystem.GetFileSystem(image, 0, new FileInfo(image).Length, false);
                Assert.IsNotType<UnknownFS>(fs);
                fs.FullScan();
                // Full-scan results go under RawDirectoryID, named by running number and detected
                // extension, in disk order.
                var raw = fs.GetFileSystemElement(FileSystem.RawDirectoryID).Files.Select(fs.GetFileSystemElement).ToList();
                Assert.Equal(new[] { "00001.jpg", "00002.png", "00003.gif", "00004.bmp" }, raw.Select(e => e.Name));
                Assert.Equal(pictures, raw.Select(e => Recover(fs, e)));
                // The type tree has its own IDs: its root 0 holds one Images folder, whose jpg
                // subfolder lists the raw file's reference, and asking the type tree for that
                // reference gives null.
                var images = fs.GetTypeSystemElement(fs.GetTypeSystemElement(0).Folders.Single());
                Assert.Equal("Images", images.Name);
                Assert.Equal(4, images.TotalFiles);
                var jpg = images.Folders.Select(fs.GetTypeSystemElement).Single(e => e.Name == "jpg");
                Assert.Equal(raw[0].FileReference, jpg.Files.Single());
                Assert.Null(fs.GetTypeSystemElement(raw[0].FileReference));
            });
        }

        [Fact]
        public void SectorSettingFindsPicturesOffClusterBoundaries()
        {
            Ui.Run(() =>
            {
                var png = Picture("b.png", ImageFormat.Png, 20);
                // With 8-sector clusters, the zero padding in x puts the png 1024 bytes, two
                // sectors, into a cluster; x is deleted so only its data stays.
                var image = Disk("truncate -s 20M $i; mkfs.vfat -F 16 -s 8 $i; head -c 1024 /dev/zero > x; cat b.png >> x; mcopy -i $i x ::/; mdel -i $i ::/x");
                // Only the png signature is loaded.
                SignaturesHelper.Init(Signatures.SignaturesList.Values.Where(s => s.extension == "png").ToDictionary(s => s.ID));
                var fs = FileSystem.GetFileSystem(image, 0, new FileInfo(image).Length, false);
                Settings.GetSettings().FullScanSectors = false;
                fs.FullScan();
                // Stepping by cluster misses a file that starts mid-cluster.
                Assert.Empty(fs.GetFileSystemElement(FileSystem.RawDirectoryID).Files);
                Settings.GetSettings().FullScanSectors = true;
                fs.FullScan();
                var found = fs.GetFileSystemElement(fs.GetFileSystemElement(FileSystem.RawDirectoryID).Files.Single());
                Assert.Equal(png, Recover(fs, found));
            });
        }

        [Fact]
        public void UnknownImageIsScannedBySectors()
        {
            Ui.Run(() =>
            {
                var jpg = Picture("a.jpg", ImageFormat.Jpeg, 30);
                // 3000 random bytes and 72 zeros put the jpg at byte 3072, the start of sector 6,
                // inside data with no file system.
                var image = Disk("head -c 3000 /dev/urandom > $i; head -c 72 /dev/zero >> $i; cat a.jpg >> $i; head -c 5000 /dev/urandom >> $i");
                SignaturesHelper.Init(null);
                Settings.GetSettings().FullScanSectors = false;
                var fs = FileSystem.GetFileSystem(image, 0, new FileInfo(image).Length, false);
                Assert.IsType<UnknownFS>(fs);
                fs.FullScan();
                // Random data may match other signatures, so the jpg is picked out by its
                // extension.
                var found = fs.GetFileSystemElement(fs.GetFileSystemElement(FileSystem.RawDirectoryID).Files.Single(id => fs.GetFileSystemElement(id).Extension == "jpg"));
                Assert.Equal(jpg, Recover(fs, found));
                // A path to no file gives null rather than an UnknownFS.
                Assert.Null(FileSystem.GetFileSystem(Path.Combine(dir, "missing.img"), 0, 1, false));
            });
        }

        [Fact]
        public void PartitionsOfADiskBecomeDrives()
        {
            Ui.Run(() =>
            {
                Picture("a.png", ImageFormat.Png, 8);
                var mbr = new byte[512];
                for (int k = 0; k < 2; k++)
                {
                    // MBR partition entries are 16 bytes each from offset 446; byte 4 of an entry
                    // is its type, and 6 is FAT16.
                    mbr[446 + 16 * k + 4] = 6;
                    // Starting sectors 2048 and 10240, at 512 bytes a sector, give offsets of 1
                    // MiB and 5 MiB.
                    Array.Copy(BitConverter.GetBytes(k == 0 ? 2048 : 10240), 0, mbr, 454 + 16 * k, 4);
                    // Each partition is 8192 sectors, that is 4 MiB.
                    Array.Copy(BitConverter.GetBytes(8192), 0, mbr, 458 + 16 * k, 4);
                }
                // The bytes 0x55 0xAA end the sector so that it reads as an MBR.
                mbr[510] = 0x55;
                mbr[511] = 0xAA;
                File.WriteAllBytes(Path.Combine(dir, "mbr"), mbr);
                // The mkfs offsets are in sectors, matching the table, and $i@@5M makes mcopy
                // write into the second partition.
                var disk = Disk("truncate -s 10M $i; dd if=mbr of=$i conv=notrunc 2>/dev/null; mkfs.vfat --offset 2048 $i 4096; mkfs.vfat --offset 10240 $i 4096; mcopy -i $i@@5M a.png ::/");
                // Disk returns the path of disk.img, so the name is swapped to reach plain.img.
                var plain = Disk("truncate -s 2M plain.img; mkfs.vfat plain.img").Replace("disk.img", "plain.img");
                Environment.SetEnvironmentVariable("DATARECOVERY_DISKS", disk + Path.PathSeparator + plain);
                var drives = Drive.GetDrives();
                // The two partitions of disk.img come first, then plain.img as a whole at offset
                // 0.
                Assert.Equal(new ulong[] { 1 << 20, 5 << 20, 0 }, drives.Select(d => d.StartingOffset));
                Assert.Equal(new ulong[] { 4 << 20, 4 << 20, 2 << 20 }, drives.Select(d => d.Size));
                Assert.Contains("partition 2", drives[1].GetDriveName());
                var second = FileSystem.GetFileSystem(disk, 5 << 20, 4 << 20, true);
                Assert.Equal("a.png", second.GetFileSystemElement(second.GetFileSystemElement(second.RootDirectoryID).Files.Single()).Name);
            });
        }
    }
}
