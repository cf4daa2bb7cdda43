/*
 * A named set of retry, pause and skip-block settings for damaged-file copying; ToString returns
 * Name, so list controls show the name.
 */
namespace DataRecovery.Classes
{
    public class CopyDamagedPreset
    {
        public string Name { get; set; }
        public int RetryCount { get; set; }
        public int Pause { get; set; }
        public int SkipBlockCount { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
