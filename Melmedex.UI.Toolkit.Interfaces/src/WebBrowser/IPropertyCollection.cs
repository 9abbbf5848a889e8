/*
 * Declares a list of IProperty that also satisfies the non-generic IList, ICollection and
 * IEnumerable and ITag, with a typed indexer so that index access needs no cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IPropertyCollection : IToolkitList<IProperty>, IList, ICollection, IEnumerable, IEnumerable<IProperty>, ITag
    {
        IProperty this[Int32 index] { get; set; }
    }

}
