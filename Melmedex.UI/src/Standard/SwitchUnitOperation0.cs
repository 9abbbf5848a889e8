/*
 * First "Change Unit" entry of the table-header context menu, using candidate 0 of the unit list;
 * it starts hidden and is shown by the base callback, whose shared gate it passes whenever the
 * counter is not negative.
 */
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Change Unit")]
    [ContextMenuEntry(Priority = 20.0f, ContextMenuName = "TableHeaderButton")]
    [Visibility(AttributeOptions.UseCallback |
                AttributeOptions.InitialEnablingOn |
                AttributeOptions.InitialVisibilityOff)]
    [Preferences("ChangeUnit0", AttributePreferences.Checkable)]
    public class SwitchUnitOperation0 : SwitchUnitOperation
    {
        /// <summary>
        /// Get the unit candidate index
        /// </summary>
        protected override int UnitCandidateIndex { get { return 0; } }
    }
}
