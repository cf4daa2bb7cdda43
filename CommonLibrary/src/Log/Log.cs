using System;
using System.IO;
using CommonLibrary.BaseClasses;

namespace LogLibrary
{
    /// <summary>
    /// Appends errors to a log file beside the settings files; a failure to write is ignored.
    /// </summary>
    public static class Log
    {
        public static void Write(Exception exc)
        {
            try
            {
                Directory.CreateDirectory(BaseSettings.Folder);
                File.AppendAllText(Path.Combine(BaseSettings.Folder, "error.log"),
                    String.Format("{0:u} {1}{2}", DateTime.Now, exc, Environment.NewLine));
            }
            catch
            {
            }
        }
    }
}
