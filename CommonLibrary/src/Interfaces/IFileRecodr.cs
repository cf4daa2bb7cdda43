namespace CommonLibrary.Interfaces
{
    /// <summary>
    /// The type is named IFileRecodr, unlike its file, so any reference must use that spelling.
    /// </summary>
    public interface IFileRecodr
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
         string Name { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        string Path { get; set; }
        
        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        /// <value>The extension.</value>
         string Extension { get; set; }

         /// <summary>
         /// Gets or sets the length.
         /// </summary>
         /// <value>The length.</value>
         long Length { get; set; }
    }
}
