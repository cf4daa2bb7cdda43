using CommonLibrary.BaseClasses;

namespace CommonLibrary.Classes
{
    public class VersionSettings : BaseSettings<VersionSettings>
    {
        /// <summary>
        /// A new version the user chose not to be told of again.
        /// </summary>
        public string SkipVersion { get; set; }
    }
}
