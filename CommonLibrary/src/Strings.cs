namespace CommonLibrary
{
    /// <summary>
    /// Texts of the shared wizard parts and forms.
    /// </summary>
    public static class Strings
    {
        public const string BUTTON_BROWSE = "Browse...";
        public const string BUTTON_BACK = "< Back";
        public const string BUTTON_NEXT = "Next >";
        public const string BUTTON_OK = "OK";
        public const string BUTTON_CANCEL = "Cancel";
        public const string MESSAGE_FILENOTFOUND = "The file was not found.";
        public const string MESSAGE_FOLDERNOTFOUND = "The folder was not found.";
        public const string MESSAGE_FOLDEREMPTY = "Please choose a folder.";
        public const string MESSAGE_TITLE_ERROR = "Error";
        public const string FINISH_TEXT = "The work is done. Press Next to start again.";
        public const string ONREGFORM_GETACTIVATIONKEY = "Get an activation code:";
        public const string ONREGFORM_TITLE = "Activation";
        public const string ONREGFORM_CODE = "Activation code:";
        /// <summary>
        /// The &amp; marks the access key, shown underlined; Alt with that letter clicks the
        /// button.
        /// </summary>
        public const string ONREGFORM_ACTIVATE = "&Activate";
        /// <summary>
        /// {0} is the service's error text or the exception message.
        /// </summary>
        public const string ONREGFORM_FAILED = "Activation failed: {0}";
        /// <summary>
        /// Shown when the service answers but Register rejects the answer.
        /// </summary>
        public const string ONREGFORM_INVALID = "The answer is not a valid licence.";
        public const string ONREGFORM_DONE = "The program is registered.";
        public const string NEWVERSION_TITLE = "New version";
        /// <summary>
        /// {0} is the version offered.
        /// </summary>
        public const string NEWVERSION_TEXT = "A new version {0} is available.";
        public const string NEWVERSION_DOWNLOAD = "&Download";
        public const string NEWVERSION_SKIP = "&Skip this version";
        public const string BUTTON_CLOSE = "Close";
    }
}
