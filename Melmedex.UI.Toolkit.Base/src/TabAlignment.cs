namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This enum is used for the TabAlignment like top, bottom, left and right.
    /// </summary>
    public enum TabAlignment
    {
        /// <summary>
        /// This value is used to Top.
        /// </summary>
        Top = 0,
        /// <summary>
        /// This value is used to Bottom.
        /// </summary>
        Bottom = 1,
        /// <summary>
        /// This value is used to Left.
        /// </summary>
        Left = 2,
        /// <summary>
        /// This value is used to Right.
        /// </summary>
        Right = 3
    }
}
