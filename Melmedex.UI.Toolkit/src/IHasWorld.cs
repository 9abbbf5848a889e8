namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Implemented by objects that own a world transformation.
    /// </summary>
    internal interface IHasWorld
    {
        /// <summary>
        /// The matrix of the world transformation this object owns.
        /// </summary>
        Melmedex.UI.Toolkit.Drawing.Matrix Matrix { get; }

        WorldConverter WorldConverter { get; }
    }
}
