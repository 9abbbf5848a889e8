/*
 * Renders every node reachable from the start items as Graphviz dot text. Each node is written as
 * a quoted name, followed by one edge line per child. The navigator supplies both the walk and the
 * children.
 */
using System.Collections.Generic;
using System.Text;

namespace Melmedex.Utilities.Graphs
{
    public static class DotWriter
    {
        public static string DotGraph<T>(IEnumerable<T> startingFrom, IGraphNavigator<T> navigator, System.Func<T, string> nodeName)
        {
            var graph = new StringBuilder();
            graph.AppendLine("digraph {");
            foreach (var node in GraphAlgorithms.FindAllItemsDepthFirst(startingFrom, navigator))
            {
                graph.AppendLine(string.Format("  \"{0}\"", nodeName(node)));
                foreach (var term in navigator.GetChildren(node))
                {
                    graph.AppendLine(string.Format("    \"{0}\" -> \"{1}\"", nodeName(node), nodeName(term)));
                }
            }
            graph.AppendLine("}");

            return graph.ToString();
        }
    }
}
