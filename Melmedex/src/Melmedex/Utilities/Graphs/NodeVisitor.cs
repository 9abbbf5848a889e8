namespace Melmedex.Utilities.Graphs
{
  /// <summary>
  /// Visits a single node during a graph traversal.
  /// </summary>
  /// <typeparam name="TKey">object symbol representing a node in a directed graph</typeparam>
  /// <param name="symbol">symbol representing a node to be deferenced against out of band resource</param>
  /// <param name="continuePropagation">flag controlling whether to stop traversal of the graph after every child</param>
  /// <param name="graphStructureChanged">whether the structure of the graph being traversed has been mutated behind the scene</param>
  public delegate void NodeVisitor<TKey>(TKey symbol, out bool continuePropagation, out bool graphStructureChanged);
}
