using System;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>A value of the enum T; its names are the options.</summary>
    public class EnumSpec<T> : GenericDataSpec<T> where T : struct
    {
        public string[] Options => Enum.GetNames(typeof(T));
    }
}
