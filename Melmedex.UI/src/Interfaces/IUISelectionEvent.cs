/*
 * An IEvent that carries a typed UISelection together with its UISelectionChange value.
 */
#region Using Directives

using Melmedex.Core.Events;
using Melmedex.UI.Interfaces;

#endregion

namespace Melmedex.UI.Interfaces
{
    public interface IUISelectionEvent<T> : IEvent
    {
        UISelection<T> UISelection { get; }
        UISelectionChange Change { get; }
    }
}
