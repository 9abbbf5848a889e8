/*
 * Resolves slash-separated paths against a tree of nodes that expose Parent, Child and Name, and
 * builds such paths back from a node. GetNode walks the path's tokens from a start node, and a
 * leading slash first jumps to the root found by getRoot. GetPath climbs parents to the root and
 * joins the names below it. Bad input and failed steps raise PathNavigationException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LormeLix
{
    public class PathNavigationException : System.ApplicationException
    {
        public PathNavigationException(string msg)
            : base(msg)
        {

        }
    }

    public class PathNavigator<T> where T : ILinkedTreeNode<T>
    {
        protected const Char SEP = '/';

        public static T GetNode(T startFrom, string path)
        {
            if (startFrom == null)
            {
                throw new PathNavigationException("null startFrom");
            }
            if (String.IsNullOrEmpty(path))
            {
                throw new PathNavigationException("null or empty path");
            }
            string[] tokens = path.Split(SEP);
            int tokenCount = tokens.Length;
            T toReturn = startFrom;
            foreach (string t in tokens)
            {
                tokenCount--;
                // An empty token at the start, as in "/a/b", restarts at the root. One in the
                // middle, as in "a//b", throws. A trailing one, as in "a/b/", is skipped, so "/"
                // alone yields the root.
                if (t == String.Empty)
                {
                    if (tokenCount == tokens.Length - 1)
                    {
                        toReturn = getRoot(startFrom);
                    }
                    else if (tokenCount != 0)
                        //else if the path is "//a//b/c"
                        throw new PathNavigationException(String.Format("Extra separator in path: {0}", path));
                    else //the path ended in "b/" (tokenCount == 0)
                        continue;
                }
                else if (t == ".")
                    // do nothing (simply go to toReturn
                    continue;
                else if (t == "..")
                {
                    toReturn = toReturn.Parent();
                }
                else
                {
                    toReturn = toReturn.Child(t);
                }
                // A null from Parent or Child ends the walk with an exception rather than
                // returning null.
                if (toReturn == null)
                    throw new PathNavigationException(String.Format("Failed to navigate the path: {0}", path));

            }
            return toReturn;

        }

        public static string GetPath(T forNode)
        {
            if (forNode == null)
            {
                throw new PathNavigationException("null forNode");
            }
            // navigate to root, storing everything along the way.
            List<string> objects = new List<string>();
            for (T n = forNode; n != null; n = n.Parent())
            {
                objects.Add(n.Name);
            }

            // After reversing, the root's name comes first and is dropped, so the root itself
            // gives "/" and its child "a" gives "/a".
            objects.Reverse();

            // remove the root node
            objects.RemoveAt(0);
            StringBuilder rv = new StringBuilder();
            foreach (string o in objects)
            {
                rv.Append(SEP);

                rv.Append(o);
            }

            if (objects.Count == 0)
                rv.Append(SEP);

            return rv.ToString();
        }

        /// <summary>
        /// Climbs until Parent returns null and returns the last non-null node; the loop body runs
        /// at least once, so anyNode must not be null.
        /// </summary>
        protected static T getRoot(T anyNode)
        {
            T rv = anyNode;
            T prev;
            do
            {
                prev = rv;
                rv = prev.Parent();
            } while (rv != null);

            return prev;
        }
    }
}
