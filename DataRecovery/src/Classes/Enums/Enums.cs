namespace DataRecovery.Classes.Enums
{
    /// <summary>
    /// The job chosen on the welcome page.
    /// </summary>
    public enum ProgrammMode
    {
        LostRecovery,
        RawRecovery,
        ImageRecovery,
        DamagedDrive
    }

    public enum CopyDamagedFileStatus
    {
        Waiting,
        Copying,
        Done,
        DoneWithErrors,
        Failed
    }
}
