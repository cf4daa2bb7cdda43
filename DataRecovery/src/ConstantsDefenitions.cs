/*
 * Holds the program's display name as a single compile-time constant.
 */
namespace DataRecovery
{
    public class ConstantsDefenitions
    {
        public const string PROGRAMM_NAME         = "Total Photo Recovery";
    }
}
