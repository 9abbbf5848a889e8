using System;

namespace LormeLix.Graphs
{
    /// <summary>
    /// Exception detecting cycles in the graph
    /// </summary>
    public class CyclicDependencyException : ArgumentException
    {
        /// <summary>
        /// The node on which the cyclical dependency is detected
        /// </summary>
        public readonly Object OnNode;
        /// <summary>
        /// Constructor
        /// </summary>
        public CyclicDependencyException() { }
        /// <summary>
        /// Constructor specifying the node the graph is evaluating when the cyclical dependency is detected
        /// </summary>
        public CyclicDependencyException(Object onNode) 
        {
            // Held as Object so any node type can be reported; the parameterless constructor
            // leaves it null.
            OnNode = onNode;
        }
    }
}
