/*
 * Lists the keys contained by a key, and makes a parent handle for a key.
 */
using System.Collections.Generic;

namespace Melmedex.Utilities.Graphs
{
  public interface IHierarchy<TKey, THandle> {
    IEnumerable<TKey> ContainedBy(TKey key);

    THandle MakeParentHandle(TKey key);
  }
}
