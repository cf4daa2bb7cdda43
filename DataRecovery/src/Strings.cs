/*
 * Holds the program's user-visible texts as constants. Several are format strings whose
 * placeholders are filled by String.Format, and some pack a list into one string separated by '|'.
 * Because they are const, each value is copied into the code that uses it at compile time, so
 * changing a value means rebuilding that code.
 */
namespace DataRecovery
{
    /// <summary>
    /// Texts of the program's pages and forms.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Three placeholders, in order {0}, {1} and {2}.
        /// </summary>
        public const string FORMTRIAL_TITLE = "Trial version: {0} days, files up to {1}. {2} days left.";
        public const string FORMTRIAL_DES1 = "The trial version recovers files up to {0} in size.";
        public const string FORMTRIAL_DES2 = "Days left: {1}.";
        public const string FORMTRIAL_WLACTIVATION = "An activation code can be ordered online, over the phone, or by email. Please visit this page to see the available options:";
        public const string FORMTRIAL_WLACTIVATIONNOTE = "* The activation code will be emailed to you within minutes.";

        public const string STEPREGISTRATION_TITLE = "Registration";
        public const string STEPREGISTRATION_BTNACTIVATE = "&Activate...";

        public const string FORMTRIAL_BTNBUY = "&Buy";
        public const string FORMTRIAL_BTNCONTINUE = "&Continue";

        /// <summary>
        /// StepWelcome picks the STEPWELCOME texts through arrays, with ACT1 to ACT4 giving
        /// ProgrammMode 0 to 3, so their order in this file does not matter.
        /// </summary>
        public const string STEPWELCOME_TITLE = "What do you want to do?";
        public const string STEPWELCOME_BOTTOMTEXT = "Choose a job and press Next.";
        public const string STEPWELCOME_ACT1_TITLE = "Recover lost and deleted files";
        public const string STEPWELCOME_ACT1_DES = "Quickly finds deleted files and the files of lost folders on a drive.";
        public const string STEPWELCOME_ACT2_TITLE = "Full scan of a drive";
        public const string STEPWELCOME_ACT2_DES = "Searches the whole drive for files by their signatures, even on a formatted or damaged drive.";
        public const string STEPWELCOME_ACT3_DES = "Searches a disk image file for files by their signatures.";
        public const string STEPWELCOME_ACT4_DES = "Copies files from a drive with unreadable blocks, reading what can be read.";
        public const string STEPWELCOME_ACT3_TITLE = "Recover files from a disk image";
        public const string STEPWELCOME_ACT4_TITLE = "Copy files from a damaged drive";

        public const string STEPLOSTFILES_STEP1_TITLEDES = "Choose a drive";
        public const string STEPLOSTFILES_STEP1_BOTTOMTEXT = "Choose the drive that held the lost files and press Next.";
        public const string STEPLOSTFILES_STEP2_TITLEDES = "Searching for files";
        /// <summary>
        /// Also shown in the label of the full-scan page while a scan runs.
        /// </summary>
        public const string STEPLOSTFILES_STEP2_BOTTOMTEXT = "Please wait while the drive is scanned.";
        public const string STEPLOSTFILES_STEP3_TITLEDES = "Found files";
        public const string STEPLOSTFILES_STEP3_BOTTOMTEXT = "Check the files to recover and press Recover.";
        /// <summary>
        /// The legend's heading and its four entries: folders and files, each with and without
        /// deleted contents.
        /// </summary>
        public const string STEPLOSTFILES_STEP3_LEGEND_LEGEND = "Legend";
        public const string STEPLOSTFILES_STEP3_LEGEND_FOLDER = "Folder";
        public const string STEPLOSTFILES_STEP3_LEGEND_DELFLD = "Folder with deleted files";
        public const string STEPLOSTFILES_STEP3_LEGEND_FILE = "File";
        public const string STEPLOSTFILES_STEP3_LEGEND_DELFILE = "Deleted file";
        public const string STEPLOSTFILES_STEP4_TITLEDES = "Finished";

        public const string STEPRAWFILES_STEP2_TITLEDES = "Full scan";
        public const string STEPRAWFILES_STEP2_BOTTOMTEXT = "The drive is searched for files by their signatures.";
        public const string STEPRAWFILES_BTNSTART = "&Start";
        public const string STEPRAWFILES_BTNSETTINGS = "S&ettings...";
        /// <summary>
        /// {0} is the file count that the file system reports after the full scan.
        /// </summary>
        public const string STEPRAWFILES_DONE = "The scan is done: {0} files found.";
        public const string STEPRAWFILES_STEP1_TITLEDES = "Choose the types of the files to search for";
        public const string STEPRAWFILES_SETTINGS_TITLEDES = "Full scan settings";
        /// <summary>
        /// RB1 is shown when FullScanSectors is set, RB2 otherwise. Each has a longer description
        /// in the matching DES constant.
        /// </summary>
        public const string STEPRAWFILES_SETTINGS_RB1 = "Check each sector for files";
        public const string STEPRAWFILES_SETTINGS_RB1DES = "Suits any disk. Finds every known file, but works slowly, as it looks for file signatures in each sector.";
        public const string STEPRAWFILES_SETTINGS_RB2 = "Scan each cluster (recommended)";
        public const string STEPRAWFILES_SETTINGS_RB2DES = "Suits disks that were formatted or whose file system is damaged. Looks for file signatures at the start of each cluster, where files begin.";

        public const string IMAGEFILES_STEP1_TITLEDES = "Choose the disk image file to scan.";

        public const string STEPCOPYDAMAGED_STEP1_TITLEDES = "Check the files to copy.";
        public const string STEPCOPYDAMAGED_STEP2_TITLEDES = "Choose the folder to copy into.";
        public const string STEPCOPYDAMAGED_STEP3_TITLEDES = "Choose how unreadable blocks are handled.";
        public const string STEPCOPYDAMAGED_STEP4_TITLEDES = "Copying files.";
        /// <summary>
        /// Three presets, each written as "name: description", separated by '|'.
        /// </summary>
        public const string STEPCOPYDAMAGED_PRESETS = "Fast: no retries, skips 16 blocks after a bad one|Normal: 3 retries|Careful: 10 retries, skips one block at a time";
        public const string STEPCOPYDAMAGED_RETRY = "Retries of a block that fails to read:";
        public const string STEPCOPYDAMAGED_PAUSE = "Pause between retries (ms):";
        public const string STEPCOPYDAMAGED_SKIP = "Blocks skipped (written as zeros) after the last retry:";
        /// <summary>
        /// Five column titles separated by '|'.
        /// </summary>
        public const string STEPCOPYDAMAGED_COLUMNS = "File|Status|Copied|Bad blocks|Error";
        public const string STEPCOPYDAMAGED_TRIAL = "The trial version copies files up to {0}.";
        /// <summary>
        /// Five status names separated by '|'.
        /// </summary>
        public const string STEPCOPYDAMAGED_STATUS = "Waiting|Copying|Done|Done with errors|Failed";

        public const string PREVIEW_TABPREVIEW = "Preview";
        public const string PREVIEW_TABPROPERTIES = "Properties";

        public const string STATISTIC_CLM0 = "Extension";
        public const string STATISTIC_CLM1 = "Exists";
        public const string STATISTIC_CLM2 = "Deleted";
    }
}
