/*
 * A tree node for the recovery results view that keeps a Drive and a numeric Reference and
 * resolves them to a scanned element when asked. Its text, size label and deleted marker are
 * filled in by the model.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Extractor.HardDrive;
using CommonLibrary.Helpers;
using CommonLibrary.Components.Explorer.Tree;

namespace DataRecovery.Classes
{
    public class LostFileResultNode : Node
    {
        public string FileName
        {
            get { return Text; }
            set
            {
                // Null or empty input is stored as empty text, so FileName never returns null
                // through this setter.
                Text = String.IsNullOrEmpty(value) ? "" : value;
            }
        }

        public string FileSize { get; set; }

        public bool Checked { get; set; }

        public Drive Drive { get; set; }

        public ulong Reference { get; set; }

        public Image DeletedMarker { get; set; }

        /// <summary>
        /// FileTypes mode tries the type grouping first and falls back to the plain element when
        /// Reference is not a type id. Explorer mode uses only the plain lookup.
        /// </summary>
        public FileSystemElement GetFileSystemElement(LostFileResultModel.ModelType modelType)
        {
            FileSystemElement result = null;
            if (modelType == LostFileResultModel.ModelType.FileTypes)
            {
                result = Drive.fileSystem.GetTypeSystemElement(Reference);
            }
            if (result == null || modelType == LostFileResultModel.ModelType.Explorer)
            {
                result = Drive.fileSystem.GetFileSystemElement(Reference);
            }

            return result;
        }
    }
}
