namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// Post-processes an entire control tree (denoting a UI's property view).
    /// </summary>
    public interface IControlTreeTransformation
    {
        /// <summary>
        /// Takes a whole tree and returns the tree to use; the result need not be the same instance
        /// as the input.
        /// </summary>
        RootControlNode Transform(RootControlNode input);
    }
}
