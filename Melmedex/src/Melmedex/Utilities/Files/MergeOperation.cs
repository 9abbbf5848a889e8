namespace Melmedex.Utilities.Files
{
    /// <summary>
    /// A single merge operation
    /// </summary>
    /// <remarks>
    /// Usually a file operation like add, delete or modify
    /// </remarks>
    public class MergeOperation
    {
        /// <summary>
        /// Kind and path are set once here; both setters are private, so the object does not change
        /// afterwards.
        /// </summary>
        public MergeOperation(MergeOperationKind kind, string path)
        {
            this.Path = path;
            this.Kind = kind;
        }

        /// <summary>
        /// Path to archive or project
        /// </summary>
        public string Path { get; private set; }
        /// <summary>
        /// Kind of operation
        /// </summary>
        public MergeOperationKind Kind { get; private set; }
    }
}
