using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities.Collections
{
	/// <summary>
	/// Holds multiple objects and disposes them all when this object is disposed. 
	/// </summary>
	public sealed class DisposableCollection : IDisposable
	{
		List<IDisposable> _contents;

		/// <summary>
		/// Stores a collection of objects as an instance of DisposableCollection.
		/// </summary>
		/// <param name="contents">The collection that this object will own.</param>
		public DisposableCollection(IEnumerable<IDisposable> contents)
		{
			// Copies the sequence into a list; later changes to the source do not affect this
			// collection.
			_contents = new List<IDisposable>(contents);
		}

		/// <summary>
		/// Construct an empty collection.
		/// </summary>
		public DisposableCollection()
		{
			_contents = new List<IDisposable>();
		}

		/// <summary>
		/// Add an item to be disposed by this object when this object is disposed.
		/// </summary>
		/// <param name="newItem">The item to add to be disposed.</param>
		public void Add(IDisposable newItem)
		{
			_contents.Add(newItem);
		}

		/// <summary>
		/// Moves all the items in this collection to a new collection, 
		/// then returns the new collection.
		/// </summary>
		/// <remarks>
		/// This allows building up a collection inside a <c>using</c> block, so that
		/// everything added so far is disposed if an exception is thrown, and then
		/// handing the items over to the caller once construction has succeeded.
		/// The current collection is left empty.
		/// </remarks>
		/// <returns>A new collection holding the items taken from this one.</returns>
		public DisposableCollection StealContents()
		{
			// The copy is made before Clear, so the new collection holds the items and disposing
			// this one afterwards does nothing.
			var newColl = new DisposableCollection(_contents);
			_contents.Clear();

			return newColl;
		}

		/// <summary>
		/// Dispose all the objects in the collection, in the reverse order of
		/// addition (FILO). Catch any exceptions that happen during disposal
		/// and hold them in an AggregateException.
		/// </summary>
		public void Dispose()
		{
			var exceptions = new List<Exception>();

			// Reverses in place, so a second Dispose would go through the items in forward order
			// and dispose them again.
			_contents.Reverse();

			foreach (IDisposable item in _contents)
			{
				// Each failure is caught so every remaining item still gets disposed.
				try
				{
					item.Dispose();
				}
				catch (Exception err)
				{
					exceptions.Add(err);
				}
			}

			if (exceptions.Count > 0)
			{
				if (exceptions.Count == 1)
				{
					// A single failure is still wrapped, so callers always catch
					// AggregateException.
					throw new AggregateException("Dispose error: " + exceptions[0].Message, exceptions[0]);
				}
				else
				{
					throw new AggregateException("Dispose failed for multiple objects. First error: " + exceptions[0].Message, exceptions);
				}
			}
		}
	}

}
