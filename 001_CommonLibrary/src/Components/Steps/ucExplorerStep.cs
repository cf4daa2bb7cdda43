using System;
using System.Collections.Generic;
using CommonLibrary.BaseClasses;

namespace CommonLibrary.Components.Steps
{
    /// <summary>
    /// A page that browses the machine's folders; Files holds a record for each checked file.
    /// </summary>
    public class ucExplorerStep<T> : ucStep where T : FileRecordBase, new()
    {
        public List<T> Files
        {
            get { throw new NotImplementedException(); }
        }

        public ucExplorerStep(bool showFiles, bool showHidden, string filter, bool singleSelect)
        {
            throw new NotImplementedException();
        }
    }
}
