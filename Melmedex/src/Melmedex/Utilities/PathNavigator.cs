using System;
using System.Collections.Generic;
using System.Text;

namespace Melmedex.Utilities
{
	/// <summary>
	/// Generic class allowing path based navigation in order tree of a key based data structure.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class PathNavigator<T> where T : ILinkedTreeNode<T>
	{
		/// <summary>
		/// Walk through a path starting from node "startFrom".
		/// </summary>
		/// <param name="startFrom"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static T GetNode(T startFrom, string path)
		{
			if (startFrom == null)
				throw new ArgumentNullException("startFrom");

			if(string.IsNullOrEmpty(path))
				throw new ArgumentException("null or empty path");

			string[] pathParts = path.Split(SEP);
			int lenTillEndForBreak = pathParts.Length;
			T node = startFrom;
			//Walk the path
			foreach(string part in pathParts)
			{
				lenTillEndForBreak--;
				//Check for special node targets referenced by paths
				if(part == string.Empty)
				{
					// The first part is empty only when the path starts with the separator, so
					// "/a/b" is resolved from the root.
					if(lenTillEndForBreak == (pathParts.Length - 1))
						node = getRoot(startFrom); // Absolute path
					else if(lenTillEndForBreak == 0)
						continue; // trailing "/" allowed at the end of the path
					else
						throw new ArgumentException(string.Format("Extra separator in path: {0}", path));
				}
				else if(part == ".")
					continue;
				else if(part == "..")
					node = node.Parent();
				else node = node.Child(part); // No special node - look it up

				// A null from Parent() or Child() means the path leads past the root or names no
				// child, so navigation fails.
				if(node == null)
					throw new ArgumentException(string.Format("Failed to navigate the path: {0}", path));
			}
			return node;
		}

		/// <summary>
		/// Build the absolute path for a given node.
		/// </summary>
		/// <param name="forNode"></param>
		/// <returns>The path does not contain "." and ".."</returns>
		public static string GetPath(T forNode)
		{
			if(forNode == null)
				throw new ArgumentNullException("forNode");

			// Build up a list of names
			List<string>  pathParts = new List<string>();
            T aNode = forNode;
			while(aNode != null)
			{
				pathParts.Add(aNode.Name);
				aNode = aNode.Parent();
			}
			pathParts.Reverse();
			// The root's name is dropped, so a node "b" under "a" under the root gives "/a/b".
			pathParts.RemoveAt(0);

			StringBuilder path = new StringBuilder();
			foreach(string part in pathParts)
			{
				path.Append(SEP);
				path.Append(part);
			}

			// With only the root in the list, the loop appends nothing, so the root's path is "/".
			if(pathParts.Count == 0)
				path.Append(SEP);

			return path.ToString();
		}

		/// <summary>
		/// Follows Parent() until it returns null; the last node reached is the root, and a node
		/// with no parent is its own root.
		/// </summary>
		protected static T getRoot(T anyNode)
		{
			T last;
			T current = anyNode;
			do
			{
				last = current;
				current = last.Parent();
			}while (current != null);
			return last;
		}

		protected const char SEP = '/';
	}
}
