/*
 * HTML display control whose content is set either by Url or by an Html string. It has an
 * OpenLinks flag, and link clicks are reported to an IHtmlViewerCallback.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IHtmlViewer : IControl, System.IDisposable, ITag
    {
        bool OpenLinks
        {
            get;
            set;
        }

        String Url
        {
            get;
            set;
        }

        String Html
        {
            get;
            set;
        }

        void SetCallbackObject(IHtmlViewerCallback obj);
    }
}
