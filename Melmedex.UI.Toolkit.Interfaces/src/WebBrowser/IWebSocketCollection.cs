/*
 * Declares a list of IWebSocket that also satisfies the non-generic IList, ICollection and
 * IEnumerable and ITag, with a typed indexer so that index access needs no cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebSocketCollection : IToolkitList<IWebSocket>, IList, ICollection, IEnumerable, IEnumerable<IWebSocket>, ITag
    {
        IWebSocket this[Int32 index] { get; set; }
    }

}
