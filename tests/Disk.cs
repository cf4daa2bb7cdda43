using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Test pictures and disk images made with dosfstools and mtools in a folder of the test's.
    /// </summary>
    public static class Disk
    {
        public static byte[] Picture(string dir, string name, ImageFormat format, int width)
        {
            var random = new Random(width);
            using (var bitmap = new Bitmap(width, width))
            using (var stream = new MemoryStream())
            {
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < width; y++) bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                bitmap.Save(stream, format);
                File.WriteAllBytes(Path.Combine(dir, name), stream.ToArray());
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Runs a shell script in dir, where $i is disk.img; returns that image's path.
        /// </summary>
        public static string Make(string dir, string script)
        {
            var info = new ProcessStartInfo("sh", "-c 'set -e; i=disk.img; " + script + "'") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true };
            info.EnvironmentVariables["MTOOLS_SKIP_CHECK"] = "1";
            using (var p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, error);
            }
            return Path.Combine(dir, "disk.img");
        }
    }
}
