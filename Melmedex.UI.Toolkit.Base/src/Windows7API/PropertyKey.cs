using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.Windows7API
{
    /// <summary>
    /// The native PROPERTYKEY: a format id and a property id within it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct PropertyKey
    {
        private Guid _formatId;
        private int _propertyId;
    }
}
