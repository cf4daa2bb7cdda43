using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;

namespace CommonLibrary.Components.TreeListExplorer
{
    /// <summary>
    /// Each item implemented this interface
    /// can be added to TreeList
    /// </summary>
    public interface IListItem
    {
        bool IsContainer { get; }
        bool IsRoot { get; }
        string ItemId { get; }
        string ItemText { get; }
        /// <summary>
        /// Column texts are given as an array, with no count fixed by the contract.
        /// </summary>
        string[] ItemSubItems { get; }
        /// <summary>
        /// Parent is found by matching ItemId strings, so ids must be unique.
        /// </summary>
        string ItemParentId { get; }
    }
}
