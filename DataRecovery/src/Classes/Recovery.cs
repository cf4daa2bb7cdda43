using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Extractor.HardDrive;
using DataRecovery.Forms.Recovery;
using LogLibrary;

namespace DataRecovery.Classes
{
    public class Recovery
    {
        /// <summary>
        /// Set only after the recovery dialog has been shown, whatever its result; it is never
        /// reset here.
        /// </summary>
        public static bool isRecovered = false;
        /// <summary>
        /// Does nothing when parent is null or no files are given. The recovery form opens only
        /// after the path dialog returns OK. An exception is logged and shown to the user.
        /// </summary>
        public static void Go(Dictionary<FileSystem, List<FileSystemElement>> _files, Control parent)
        {
            try
            {
                if (parent != null)
                {
                    if (_files != null && _files.Count > 0)
                    {
                        using (frmRecoveryPath frmRPath = new frmRecoveryPath())
                        {
                            if (frmRPath.ShowDialog(parent) == DialogResult.OK)
                            {
                                using (frmRecovery frmRecovery = new frmRecovery(_files))
                                {
                                    frmRecovery.ShowDialog(parent);
                                    isRecovered = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc);
                MessageBox.Show(parent, exc.Message, CommonLibrary.Strings.MESSAGE_TITLE_ERROR);
            }
        }
    }
}
