using System;
using System.Collections.Generic;
using System.Drawing;

namespace CommonLibrary.Helpers
{
    /// <summary>
    /// Descriptions and categories of the known file extensions (without a dot).
    /// </summary>
    public static class ExtensionsHelper
    {
        public class FileDescription
        {
            public string Extension;
            public string Description;
            public string Category;
            public Image ico;
        }

        /// <summary>
        /// Set by LoadExtensions; GetDescription loads the table on first use while this is still
        /// false.
        /// </summary>
        public static bool isInit;
        private static readonly Dictionary<string, FileDescription> descriptions = new Dictionary<string, FileDescription>();
        private static readonly Image blankIcon = new Bitmap(16, 16);

        public static void LoadExtensions()
        {
            // Keys are lower case without a dot, matching how GetDescription normalizes its
            // argument.
            Add("Images", "Picture", "gif", "tif", "tiff", "bmp", "jpg", "jpeg", "png", "psd", "wmf", "ico");
            Add("Images", "Camera RAW picture", "cr2", "dng", "raf", "erf", "raw", "nef", "orf");
            Add("Video", "Video", "avi", "swf", "mpg", "mpeg", "rm", "wmv", "mov", "3gp", "asf", "mp4", "m4v", "flv");
            Add("Audio", "Sound", "mp3", "wav", "wma");
            Add("Documents", "Document", "txt", "doc", "pdf", "rtf", "xls");
            Add("Archives", "Archive", "zip", "rar", "7z");
            isInit = true;
        }

        private static void Add(string category, string description, params string[] extensions)
        {
            foreach (var ext in extensions)
            {
                // A repeated extension replaces the earlier entry, so loading twice changes
                // nothing. The description reads e.g. "Picture (JPG)".
                descriptions[ext] = new FileDescription
                {
                    Extension = ext,
                    Description = String.Format("{0} ({1})", description, ext.ToUpper()),
                    Category = category,
                    ico = blankIcon
                };
            }
        }

        /// <summary>
        /// An unknown or empty extension gets the category "Unknown".
        /// </summary>
        public static FileDescription GetDescription(string ext)
        {
            if (!isInit)
            {
                LoadExtensions();
            }
            FileDescription description;
            // E.g. " .JPG" becomes "jpg"; null or blank becomes an empty key, which no entry has.
            ext = (ext ?? "").Trim().TrimStart('.').ToLower();
            if (!descriptions.TryGetValue(ext, out description))
            {
                // Built per call and not stored; it shares the blank icon.
                description = new FileDescription { Extension = ext, Description = "File", Category = "Unknown", ico = blankIcon };
            }
            return description;
        }
    }
}
