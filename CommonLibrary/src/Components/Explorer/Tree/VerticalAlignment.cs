namespace CommonLibrary.Components.Explorer.Tree
{
    /// <summary>
    /// Last pixels of chart line can be painted from top or bottom.
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>
        /// Center is last, so Top is the default value of an uninitialised field.
        /// </summary>
        Top,
        Bottom,
        Center
    }
}
