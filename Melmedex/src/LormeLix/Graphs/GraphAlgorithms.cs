using System.Collections.Generic;

namespace LormeLix.Graphs
{
    public static class GraphAlgorithms
    {
        /// <summary>
        /// Parents come before their children. Nothing is walked until the result is enumerated,
        /// and stopping early leaves later items unvisited.
        /// </summary>
        public static IEnumerable<T> FindAllItemsDepthFirst<T>(IEnumerable<T> startingFrom, IGraphNavigator<T> navigator)
        {
            // One colorizer is shared by every root, so an item reachable from several roots is
            // returned only once, on the first root that reaches it.
            IGraphItemColorizer<T, FindDescendentsColoring> colorizer = navigator.CreateItemColorizer<FindDescendentsColoring>();
            foreach (T rootItem in startingFrom)
            {
                foreach (T item in findAllItemsDepthFirstPreOrderWorker(rootItem, navigator, colorizer, Order.PreOrder))
                    yield return item;
            }
        }

        public static IEnumerable<T> FindAllItemsDepthFirstChildFirst<T>(IEnumerable<T> startingFrom, IGraphNavigator<T> navigator)
        {
            // One colorizer is shared by every root, so an item already returned under an earlier
            // root is not returned again.
            IGraphItemColorizer<T, FindDescendentsColoring> colorizer = navigator.CreateItemColorizer<FindDescendentsColoring>();
            foreach (T rootItem in startingFrom)
            {
                foreach (T item in findAllItemsDepthFirstPreOrderWorker(rootItem, navigator, colorizer, Order.PostOrder))
                    yield return item;
            }
        }

        /// <summary>
        /// Returns items from the starting set's graphs that have a path to the target, each after
        /// its descendants on that path.
        /// </summary>
        public static IEnumerable<T> FindAncestors<T>(T target, IEnumerable<T> startingFrom, IGraphNavigator<T> navigator)
        {
            IGraphItemColorizer<T, SearchColoring> colorizer = navigator.CreateItemColorizer<SearchColoring>();
            // The target is colored before the walk starts, so reaching it never walks its
            // children. It is returned each time some path reaches it.
            colorizer.Set(target, SearchColoring.Target);
            foreach (T node in startingFrom)
            {
                foreach (T foundItem in searchWorker(node, navigator, colorizer))
                    yield return foundItem;
            }
        }

        private static IEnumerable<T> findAllItemsDepthFirstPreOrderWorker<T>(T node, IGraphNavigator<T> navigator, IGraphItemColorizer<T, FindDescendentsColoring> colorizer, Order order)
        {
            // If this node has already been returned on this pass, don't return it again
            FindDescendentsColoring seen = colorizer.GetOrCreate(node, FindDescendentsColoring.Unseen);
            switch (seen)
            {
                case FindDescendentsColoring.Unseen:
                    // Mark before visiting children so a path that loops back here is detected as
                    // a cycle.
                    colorizer.Set(node, FindDescendentsColoring.Working);
                    if (order == Order.PreOrder)
                        yield return node;

                    foreach (T child in navigator.GetChildren(node))
                    {
                        foreach (T foundItem in findAllItemsDepthFirstPreOrderWorker(child, navigator, colorizer, order))
                            yield return foundItem;
                    }

                    // In child-first order, every child's subtree has been yielded before its
                    // parent.
                    if (order == Order.PostOrder)
                        yield return node;

                    // Seen is set only after all yields, so the item stays Working for as long as
                    // any descendant is being walked.
                    colorizer.Set(node, FindDescendentsColoring.Seen);
                    break;

                // Working means the item is on the current path. Any exception is thrown during
                // enumeration, not when the method is called.
                case FindDescendentsColoring.Working:
                    // We've arrived at a dependency cycle. If the navigator allows it, just skip
                    // the item, which will break the cycle. If the user didn't say they wanted to support
                    // cycles, then throw an exception.
                    if (!navigator.CyclicDependenciesAllowed)
                        throw new CyclicDependencyException(node);
                    break;

                case FindDescendentsColoring.Seen:
                    // Other references to this node: Those were already visited
                    // so we don't need to return them
                    break;
            }
        }

        private static IEnumerable<T> searchWorker<T>(T node, IGraphNavigator<T> navigator, IGraphItemColorizer<T, SearchColoring> colorizer)
        {
            SearchColoring seen = colorizer.GetOrCreate(node, SearchColoring.Unseen);
            switch (seen)
            {
                case SearchColoring.Unseen:
                    colorizer.Set(node, SearchColoring.Working);
                    bool addMe = false;
                    foreach (T child in navigator.GetChildren(node))
                    {
                        foreach (T foundItem in searchWorker(child, navigator, colorizer))
                            yield return foundItem;
                        // The child's color is read only after its walk finishes. A child still
                        // marked Working closes a cycle and does not count as leading to the
                        // target.
                        SearchColoring childColor = colorizer.Get(child);
                        if (childColor == SearchColoring.SeenAndFound || childColor == SearchColoring.Target)
                            addMe = true;
                    }

                    // If any of its children were found and returned, return it
                    if (addMe)
                        yield return node;
                    // Only items marked SeenAndFound propagate to later parents. An item reached
                    // again through another path is not returned a second time.
                    colorizer.Set(node, addMe ? SearchColoring.SeenAndFound : SearchColoring.SeenNotFound);
                    break;

                case SearchColoring.Working:
                    // We've arrived at a dependency cycle. If the navigator allows it, then just
                    // return. Otherwise, throw an exception.
                    if (!navigator.CyclicDependenciesAllowed)
                        throw new CyclicDependencyException(node);
                    break;

                case SearchColoring.Target:
                    // The target itself is returned once; as SeenAndFound it still marks later
                    // parents as found.
                    yield return node;
                    colorizer.Set(node, SearchColoring.SeenAndFound);
                    break;

                case SearchColoring.SeenAndFound:
                case SearchColoring.SeenNotFound:
                    // Already searched
                    break;
            }
        }

        private enum FindDescendentsColoring
        {
            Unseen,
            Working,
            Seen
        }

        private enum SearchColoring
        {
            Unseen,
            Working,
            Target,
            SeenAndFound,
            SeenNotFound
        }

        private enum Order
        {
            PreOrder,
            PostOrder
        }
    }
}
