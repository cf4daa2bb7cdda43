using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            /// <summary>
            /// Header bytes, -1 for any byte, found headerOffset bytes into the file.
            /// </summary>
            public int[] header = new int[0];
            public int headerOffset;
            public long maxSize;
            /// <summary>
            /// How the length is found: "=HEX" end marker, "jpg", "gif", "box", "le4@OFFSET[*N][+N]", or "" (maxSize).
            /// </summary>
            public string lengthRule = "";

            public bool Match(byte[] data, int start)
            {
                if (header.Length == 0 || start + headerOffset + header.Length > data.Length) return false;
                for (int i = 0; i < header.Length; i++)
                    if (header[i] >= 0 && data[start + headerOffset + i] != header[i]) return false;
                return true;
            }
        }

        public static Dictionary<int, FileSignatures> SignaturesList = new Dictionary<int, FileSignatures>();

        /// <summary>
        /// Loads the signatures of the given extensions ("*.jpg" and so on).
        /// </summary>
        public static void LoadSignatures(List<string> extensions)
        {
            var wanted = new HashSet<string>(extensions.Select(e => e.TrimStart('*', '.').ToLower()));
            var list = new Dictionary<int, FileSignatures>();
            using (var reader = new StreamReader(typeof(Signatures).Assembly.GetManifestResourceStream("signatures.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = line.Split(';');
                    if (line.StartsWith("#") || fields.Length < 8 || !wanted.Contains(fields[1])) continue;
                    list[int.Parse(fields[0])] = new FileSignatures
                    {
                        ID = int.Parse(fields[0]), extension = fields[1], filetype = fields[2], Enabled = fields[3] == "1",
                        header = Enumerable.Range(0, fields[4].Length / 2).Select(i => fields[4][2 * i] == '?' ? -1 : Convert.ToInt32(fields[4].Substring(2 * i, 2), 16)).ToArray(),
                        headerOffset = int.Parse(fields[5]), maxSize = long.Parse(fields[6]), lengthRule = fields[7]
                    };
                }
            }
            SignaturesList = list;
        }
    }

    /// <summary>
    /// The signatures the next full scan looks for.
    /// </summary>
    public static class SignaturesHelper
    {
        internal static Dictionary<int, Signatures.FileSignatures> selected;

        /// <summary>
        /// Null stands for every signature of Signatures.SignaturesList.
        /// </summary>
        public static void Init(Dictionary<int, Signatures.FileSignatures> signatures)
        {
            selected = signatures;
        }

        /// <summary>
        /// The signatures to look for, the longest headers first.
        /// </summary>
        internal static List<Signatures.FileSignatures> Active()
        {
            return (selected ?? Signatures.SignaturesList).Values.OrderByDescending(s => s.header.Length).ThenBy(s => s.ID).ToList();
        }
    }

    public static class SignatureTypeDetect
    {
        /// <summary>
        /// The signature whose header matches data, else one with ID -1. Among several, one of the
        /// element's extension wins, else the longest header.
        /// </summary>
        public static Signatures.FileSignatures GetFileType(MemoryStream data, FileSystemElement element)
        {
            var bytes = data == null ? new byte[0] : data.ToArray();
            var hits = Signatures.SignaturesList.Values.Where(s => s.Match(bytes, 0)).OrderByDescending(s => s.header.Length).ThenBy(s => s.ID).ToList();
            return hits.FirstOrDefault(s => element != null && s.extension == element.Extension) ?? hits.FirstOrDefault() ?? new Signatures.FileSignatures { ID = -1, extension = "" };
        }
    }
}
