using System;
using System.Windows.Forms;
using LogLibrary;

namespace CommonLibrary.Components.Settings
{
    /// <summary>
    /// Save and Load take no arguments, so each control must hold its own source and target of
    /// settings; Index is a settable integer with no range fixed here.
    /// </summary>
    public interface IBaseSettingsControl
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        int Index { get; set; }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        void Save();

        /// <summary>
        /// Loads this instance.
        /// </summary>
        void Load();
    }
}
