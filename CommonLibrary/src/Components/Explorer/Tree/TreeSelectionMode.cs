using System;

namespace CommonLibrary.Components.Explorer.Tree
{
    /// <summary>
    /// Enumerates selection modes.
    /// </summary>
    public enum TreeSelectionMode
    {
        /// <summary>
        /// Single Selection only.
        /// </summary>
        Single,

        /// <summary>
        /// Multiple Selection allowed.
        /// </summary>
        Multi,

        /// <summary>
        /// Multisselection at same level allowed.
        /// </summary>
        MultiSameParent
    }
}
