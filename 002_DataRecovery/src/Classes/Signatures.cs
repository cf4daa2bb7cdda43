using System;
using System.Collections.Generic;
using System.IO;
using Extractor.HardDrive;

namespace DataRecovery.Classes
{
    /// <summary>
    /// The known file signatures, loaded from the data file that ships with the program.
    /// </summary>
    public class Signatures
    {
        public class FileSignatures
        {
            public int ID;
            public string extension;
            public string filetype;
            public bool Enabled;
        }

        public static Dictionary<int, FileSignatures> SignaturesList = new Dictionary<int, FileSignatures>();

        /// <summary>
        /// Loads the signatures of the given extensions ("*.jpg" and so on).
        /// </summary>
        public static void LoadSignatures(List<string> extensions)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The signatures the next full scan looks for.
    /// </summary>
    public static class SignaturesHelper
    {
        /// <summary>
        /// Null stands for every signature of Signatures.SignaturesList.
        /// </summary>
        public static void Init(Dictionary<int, Signatures.FileSignatures> signatures)
        {
            throw new NotImplementedException();
        }
    }

    public static class SignatureTypeDetect
    {
        /// <summary>
        /// The signature whose header matches data, else one with ID -1.
        /// </summary>
        public static Signatures.FileSignatures GetFileType(MemoryStream data, FileSystemElement element)
        {
            throw new NotImplementedException();
        }
    }
}
