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
    }
}
