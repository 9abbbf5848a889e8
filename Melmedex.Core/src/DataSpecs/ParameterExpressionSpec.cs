using System;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>The spec of an expression that gives a parameter its value; DisplaySpec is the spec of that value.</summary>
    public class ParameterExpressionSpec : StringSpec
    {
        public ParameterExpressionSpec(DataSpec displaySpec)
        {
            DisplaySpec = displaySpec;
        }

        public DataSpec DisplaySpec { get; set; }
    }
}
