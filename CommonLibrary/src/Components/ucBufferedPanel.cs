using System.Windows.Forms;

namespace CommonLibrary.Components
{
    /// <summary>
    /// A panel drawn through a back buffer, so it does not flicker when resized.
    /// </summary>
    public class ucBufferedPanel : Panel
    {
        public ucBufferedPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }
    }

    /// <summary>
    /// A list view drawn through a back buffer.
    /// </summary>
    public class ucBuferedListView : ListView
    {
        public ucBuferedListView()
        {
            DoubleBuffered = true;
        }
    }
}
