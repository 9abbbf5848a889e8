/*
 * Adds an entry to the Development menu, available in all views, that calls Profiler.Dump when
 * chosen.
 */
using Melmedex.Utilities;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Dump Profile", IsNestableOperation = true)]
   [MenuEntry("Development", Priority = 1.2f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [ApplicableView("allviews")]
    public class DumpProfile : GuiOperation
    {
        public DumpProfile()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            Profiler.Dump();
        }
    }
}
