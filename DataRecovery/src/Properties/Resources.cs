/*
 * Supplies every picture the program uses as a new blank bitmap of a fixed size. The icon is built
 * from the handle of such a bitmap. Each property creates a new object on every read, so repeated
 * reads never share one image.
 */
using System.Drawing;

namespace DataRecovery.Properties
{
    /// <summary>
    /// The program's pictures: blank placeholders of the sizes the pages draw them at.
    /// </summary>
    internal static class Resources
    {
        internal static Image FolderClosed { get { return new Bitmap(16, 16); } }
        internal static Image FolderRed { get { return new Bitmap(16, 16); } }
        internal static Image FolderWithDeleted { get { return new Bitmap(16, 16); } }
        internal static Image blue_document { get { return new Bitmap(16, 16); } }
        internal static Image delete2 { get { return new Bitmap(16, 16); } }
        internal static Image Hard_Disk_16x16 { get { return new Bitmap(16, 16); } }
        internal static Image RawRecovery { get { return new Bitmap(32, 32); } }
        internal static Image Tile_PHOTO { get { return new Bitmap(8, 8); } }
        internal static Image SmallLeftSplash_PHOTO { get { return new Bitmap(48, 120); } }
        internal static Image LeftSplash_PHOTO { get { return new Bitmap(164, 300); } }
        internal static Image paper_fibers_white { get { return new Bitmap(64, 64); } }
        internal static Icon app_PHOTO { get { return Icon.FromHandle(new Bitmap(32, 32).GetHicon()); } }
    }
}
