using System.Collections.Generic;

namespace LormeLix.Graphs
{
	/// <summary>
	/// Implemented by object instances that can store/retrieve node specific metadata.
	/// </summary>
	/// <typeparam name="TNode"></typeparam>
	/// <typeparam name="TColorEnum"></typeparam>
	public interface IGraphItemColorizer<TNode, TColorEnum>
	{
		/// <summary>
		/// Get takes no default, so what it returns for a node that was never colored is up to the
		/// implementation.
		/// </summary>
		TColorEnum Get(TNode node);
		/// <summary>
		/// unsetColor is the value used when the node has no stored color yet.
		/// </summary>
		TColorEnum GetOrCreate(TNode node, TColorEnum unsetColor);
		void Set(TNode node, TColorEnum color);
	}

	/// <summary>
	/// Implemented by all object instances that wish to enable semantic traversals of nodes.
	/// In addition to children, the IGraphItemColorizer allows programmers to track progress and state in a implementation agnostic matter.
	/// </summary>
	/// <typeparam name="TNode"></typeparam>
	public interface IGraphNavigator<TNode>
	{
		/// <summary>
		/// Enumerates through all children of this node.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		IEnumerable<TNode> GetChildren(TNode node);
		/// <summary>
		/// Whether recursive definitions of node relationships are allowed.
		/// </summary>
		bool CyclicDependenciesAllowed { get; }
		/// <summary>
		/// Creates a colorizer instance.
		/// </summary>
		/// <typeparam name="TColorEnum"></typeparam>
		/// <returns></returns>
		IGraphItemColorizer<TNode, TColorEnum> CreateItemColorizer<TColorEnum>();
	}
}
