/*
 * Declares a settings contract whose only member is a read-write ProgramCode string.
 */
namespace CommonLibrary.Interfaces
{
    public interface ICommonSettings
    {
        string ProgramCode { get; set; }
    }
}
