/*
 * Walks a directed graph depth-first through an IGraphNavigator, which supplies each node's
 * children, a colorizer that stores a state per node, and whether cycles are allowed. Each public
 * method makes one colorizer and shares it across every starting node, so a node reached from an
 * earlier start is skipped for later ones. A node is Working while its children are walked, and
 * meeting a Working node again means a cycle. Allowed cycles are skipped or reported to a visitor;
 * otherwise CyclicDependencyException is thrown. The enumerable methods are lazy, so colors change
 * only as the caller enumerates.
 */
using System.Collections.Generic;

namespace Melmedex.Utilities.Graphs
{
	public static class GraphAlgorithms
	{
		public static IEnumerable<T> FindAllItemsDepthFirst<T>( IEnumerable<T> startingFrom, IGraphNavigator<T> navigator )
		{
			// find all descendents of elements of startingFrom
			var colorizer = navigator.CreateItemColorizer<FindDescendentsColoring>();
			foreach( T node in startingFrom )
			{
				// Pre-order: each node comes before its descendants, e.g. for A->B, A->C the
				// result is A, B, C.
				foreach( T descendent in findAllItemsDepthFirstPreOrderWorker( node, navigator, colorizer, Order.PreOrder ) )
				{
					yield return descendent;
				}
			}
		}

		public static IEnumerable<T> FindAllItemsDepthFirstChildFirst<T>( IEnumerable<T> startingFrom, IGraphNavigator<T> navigator )
		{
			// find all descendents of elements of startingFrom
			var colorizer = navigator.CreateItemColorizer<FindDescendentsColoring>();
			foreach( T node in startingFrom )
			{
				// Post-order: for A->B, A->C the result is B, C, A, so each node follows the
				// children it reaches.
				foreach( T descendent in findAllItemsDepthFirstPreOrderWorker( node, navigator, colorizer, Order.PostOrder ) )
				{
					yield return descendent;
				}
			}
		}
		
		
		
		public static void VisitAllItemsDepthFirst<T>( IEnumerable<T> startingFrom, IGraphNavigator<T> navigator, ITreeVisitor<T> visitor )
		{
			// find all descendents of elements of startingFrom
			var colorizer = navigator.CreateItemColorizer<FindDescendentsColoring>();
			foreach( T node in startingFrom )
			{
				// This walk runs to completion before returning, calling the visitor as it goes.
				visitAllItemsWorker( node, navigator, colorizer, visitor );
			}
		}



		public static IEnumerable<T> FindAncestors<T>( T target, IEnumerable<T> startingFrom, IGraphNavigator<T> navigator )
		{
			var colorizer = navigator.CreateItemColorizer<SearchColoring>();
			// Coloring the target before the walk makes the worker stop at it and treat it as
			// found. Example: for A->B, B->T, A->C and start A, the result is T, B, A, and C ends
			// SeenNotFound.
			colorizer.Set( target, SearchColoring.Target );
			
			foreach( T node in startingFrom )
			{
				foreach( T ancestor in searchWorker( node, navigator, colorizer ) )
				{
					yield return ancestor;
				}
			}
		}

		/// <summary>
		/// Unseen nodes have not been reached, Working nodes are on the current path, and Seen
		/// nodes have had all their descendants walked.
		/// </summary>
		private enum FindDescendentsColoring 	{ Unseen, Working, Seen	}
		private enum Order						{ PreOrder, PostOrder	}

		static IEnumerable<T> findAllItemsDepthFirstPreOrderWorker<T>( T				node,
																	   IGraphNavigator<T>	navigator,
																	   IGraphItemColorizer<T, FindDescendentsColoring> colorizer,
																	   Order				order )
		{
			switch( colorizer.GetOrCreate(node, FindDescendentsColoring.Unseen) )
			{
				case FindDescendentsColoring.Seen:
					break;

				case FindDescendentsColoring.Working:
					if( navigator.CyclicDependenciesAllowed )
						break;
					else
						throw new CyclicDependencyException( node );
				
				case FindDescendentsColoring.Unseen:
				default:
					colorizer.Set( node, FindDescendentsColoring.Working );
					if( order == Order.PreOrder )
						yield return node;
					
					foreach( var child in navigator.GetChildren(node) )
					{
						foreach( var descendent in findAllItemsDepthFirstPreOrderWorker(child, navigator, colorizer, order) )
						{ yield return descendent; }
					}
					
					if( order == Order.PostOrder )
						yield return node;

					// Set only after every descendant has been enumerated, so a node reached again
					// later is skipped rather than read as a cycle.
					colorizer.Set( node, FindDescendentsColoring.Seen );
					break;
			}
		}

		static void visitAllItemsWorker<T>( T				node,
							   				IGraphNavigator<T>	navigator,
											IGraphItemColorizer<T, FindDescendentsColoring> colorizer,
											ITreeVisitor<T>		visitor )
		{
			switch( colorizer.GetOrCreate(node, FindDescendentsColoring.Unseen) )
			{
				case FindDescendentsColoring.Seen:
					break;

				case FindDescendentsColoring.Working:
					if( navigator.CyclicDependenciesAllowed )
					{
						// The revisited node gets no second EnterNode or LeaveNode, since it
						// already has an open EnterNode further up the path.
						visitor.NoteCycle( node );
						break;
					}
					else
						throw new CyclicDependencyException( node );

				case FindDescendentsColoring.Unseen:
				default:
					colorizer.Set( node, FindDescendentsColoring.Working );
					visitor.EnterNode( node );

					foreach( var child in navigator.GetChildren(node) )
					{
						visitAllItemsWorker( child, navigator, colorizer, visitor );
					}
					
					visitor.LeaveNode( node );
					colorizer.Set( node, FindDescendentsColoring.Seen );
					break;
			}
		}



		
		private enum SearchColoring {Unseen, Working, Target, SeenAndFound, SeenNotFound }

		static IEnumerable<T> searchWorker<T>( T node, IGraphNavigator<T> navigator, IGraphItemColorizer<T, SearchColoring> colorizer )
		{
			switch( colorizer.GetOrCreate(node, SearchColoring.Unseen) )
			{
				// The target's children are never walked. It is yielded on the first path that
				// reaches it and then becomes SeenAndFound, so later paths still count it as found.
				case SearchColoring.Target:
					yield return node;
					colorizer.Set( node, SearchColoring.SeenAndFound );
					break;

				case SearchColoring.Working:
					if( navigator.CyclicDependenciesAllowed )
						break;
					else
						throw new CyclicDependencyException( node );

				case SearchColoring.Unseen:
				default:
					colorizer.Set( node, SearchColoring.Working );
					bool foundInChildren = false;
					foreach( var child in navigator.GetChildren(node) )
					{
						foreach( var ancestor in searchWorker(child, navigator, colorizer) )
						{ yield return ancestor; }

						// A child still Working, reached by a cycle back up the path, counts as
						// not found through this edge.
						SearchColoring c = colorizer.Get( child );
						if( (c == SearchColoring.SeenAndFound) || (c == SearchColoring.Target) )
							foundInChildren = true;
					}
					
					if( foundInChildren )
						yield return node;
						
					// Recording the outcome lets another path that reaches this node skip it
					// without walking or yielding it again.
					colorizer.Set( node, foundInChildren ? SearchColoring.SeenAndFound : SearchColoring.SeenNotFound );

					break;
				
				case SearchColoring.SeenAndFound:
				case SearchColoring.SeenNotFound:
					break;
			}
		}
		

		
		/// <summary>
		/// Receives EnterNode before a node's children and LeaveNode after them, so the calls nest
		/// like brackets.
		/// </summary>
		public interface ITreeVisitor<T>
		{
			void EnterNode( T node );
			void LeaveNode( T node );
			void NoteCycle( T node );
		}
	}
}
