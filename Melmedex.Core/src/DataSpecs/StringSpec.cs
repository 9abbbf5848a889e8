/*
 * A string spec that can take expressions; PasswordSpec turns this off.
 */
namespace Melmedex.Core.DataSpecs
{
    public class StringSpec : GenericDataSpec<string>
    {
        public override bool TypeCanHandleExpressions => true;
    }
}
