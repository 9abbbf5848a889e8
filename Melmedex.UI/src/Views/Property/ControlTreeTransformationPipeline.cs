/*
 * Chains tree transformations. Transform passes the root returned by each step into the next step,
 * in list order, and returns the last result. An empty Sequence returns the input unchanged.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Views.Property
{
    public class ControlTreeTransformationPipeline : IControlTreeTransformation
    {
        public ControlTreeTransformationPipeline()
        {
        }

        public ControlTreeTransformationPipeline(IEnumerable<IControlTreeTransformation> sequence)
        {
            Sequence.AddRange(sequence);
        }

        public List<IControlTreeTransformation> Sequence
        {
            get { return sequence; }
        }

        public RootControlNode Transform(RootControlNode input)
        {
            foreach (IControlTreeTransformation transform in sequence)
            {
                // A step may return a new root, and every later step works on it.
                input = transform.Transform(input);
            }

            return input;
        }

        private List<IControlTreeTransformation> sequence = new List<IControlTreeTransformation>();
    }
}
