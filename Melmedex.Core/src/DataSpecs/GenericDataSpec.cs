using System;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>A spec whose values are of type T.</summary>
    public class GenericDataSpec<T> : DataSpec
    {
        public override Type DataType => typeof(T);
    }
}
