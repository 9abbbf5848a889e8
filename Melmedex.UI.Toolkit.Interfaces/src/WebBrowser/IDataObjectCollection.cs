/*
 * Declares a list of IDataObject that also satisfies the non-generic IList, ICollection and
 * IEnumerable and ITag, with a typed indexer so that index access needs no cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IDataObjectCollection : IToolkitList<IDataObject>, IList, ICollection, IEnumerable, IEnumerable<IDataObject>, ITag
    {
        IDataObject this[Int32 index] { get; set; }
    }

}
