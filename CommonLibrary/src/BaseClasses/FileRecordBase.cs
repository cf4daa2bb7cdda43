/*
 * Plain record of one file, holding its name, folder, extension and length in bytes.
 */
using CommonLibrary.Interfaces;

namespace CommonLibrary.BaseClasses
{
    public class FileRecordBase : IFileRecodr
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string Extension { get; set; }
        public long Length { get; set; }
    }
}
