namespace Melmedex.Utilities
{
	/// <summary>
	/// Tells an <see cref="ILinkedTreeNode{T}"/> how to handle duplicates when merging with another <see cref="ILinkedTreeNode{T}"/>.
	/// </summary>
	public enum DuplicateFileResolvePolicy
	{
		/// <summary>
		/// Always copies a file in, if it already exists, overwrites it.
		/// </summary>
		Overwrite = 0,
		/// <summary>
		/// If a file already exists at the destination path, the operation will continue.
		/// </summary>
		Ignore = 1,
		/// <summary>
		/// If a file exists at the destination path, the files will be renamed to not conflict.
		/// </summary>
		Rename = 2,
		/// <summary>
		/// Interrupts the merge operation returning false if a file exists at the destination path.
		/// </summary>
		Fail = 4
	}
	/// <summary>
	/// Represents a named node in a linked tree, with a parent and named children.
	/// </summary>
	/// <typeparam name="T">The type of the parent and the children of this node.</typeparam>
	public interface ILinkedTreeNode<T>
	{
		/// <summary>
		/// Identifier for this node within its parent's domain.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// The parent of this node.
		/// </summary>
		T Parent();
		/// <summary>
		/// Retrieves the child of this directory with a <see cref="ILinkedTreeNode{T}.Name"/> of name.
		/// </summary>
		T Child(string name);
	}

	/// <summary>
	/// Callback invoked within a scoped operation.
	/// </summary>
	public delegate void ScopedOperationCallback();
}
