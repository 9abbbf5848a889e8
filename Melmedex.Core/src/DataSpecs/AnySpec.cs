namespace Melmedex.Core.DataSpecs
{
    /// <summary>A spec that takes a value of any type.</summary>
    public class AnySpec : GenericDataSpec<object>
    {
        public override object ConvertToImplementationType(object value, IExecutionContext context) => value;
    }
}
