
using Melmedex.Core.Locale;
using Message = Melmedex.Core.Locale.Message;

using Melmedex.UI;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.01f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit1", AttributePreferences.Checkable)]
    public class SwitchUnitOperation1 : SwitchUnitOperation
    {
        /// <summary>
        /// Candidate positions start at 1, not 0. This value, the ChangeUnit1 preference key and
        /// the 20.01 menu priority carry the same number and must stay in step, so that the first
        /// candidate is the first entry in the table header menu.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 1; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.02f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit2", AttributePreferences.Checkable)]
    public class SwitchUnitOperation2 : SwitchUnitOperation
    {
        /// <summary>
        /// Second candidate. Priority 20.02 places it directly after candidate 1 in the
        /// TableHeaderButton menu, and the ChangeUnit2 key carries the same number.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 2; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.03f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit3", AttributePreferences.Checkable)]
    public class SwitchUnitOperation3 : SwitchUnitOperation
    {
        /// <summary>
        /// Third candidate. Index, ChangeUnit3 key and priority 20.03 must change together if
        /// candidates are renumbered.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 3; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.04f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit4", AttributePreferences.Checkable)]
    public class SwitchUnitOperation4 : SwitchUnitOperation
    {
        /// <summary>
        /// Fourth candidate. Priority 20.04 keeps it between candidates 3 and 5 in the menu.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 4; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.05f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit5", AttributePreferences.Checkable)]
    public class SwitchUnitOperation5 : SwitchUnitOperation
    {
        /// <summary>
        /// Fifth candidate. Its index, ChangeUnit5 key and priority 20.05 move together.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 5; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.06f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit6", AttributePreferences.Checkable)]
    public class SwitchUnitOperation6 : SwitchUnitOperation
    {
        /// <summary>
        /// Sixth candidate. Priority 20.06 keeps it between candidates 5 and 7.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 6; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.07f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit7", AttributePreferences.Checkable)]
    public class SwitchUnitOperation7 : SwitchUnitOperation
    {
        /// <summary>
        /// Seventh candidate. Its index, ChangeUnit7 key and priority 20.07 move together.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 7; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.08f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit8", AttributePreferences.Checkable)]
    public class SwitchUnitOperation8 : SwitchUnitOperation
    {
        /// <summary>
        /// Eighth candidate. Priority 20.08 keeps it between candidates 7 and 9.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 8; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.09f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit9", AttributePreferences.Checkable)]
    public class SwitchUnitOperation9 : SwitchUnitOperation
    {
        /// <summary>
        /// Ninth candidate. Its index, ChangeUnit9 key and priority 20.09 move together.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 9; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.1f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit10", AttributePreferences.Checkable)]
    public class SwitchUnitOperation10 : SwitchUnitOperation
    {
        /// <summary>
        /// The priority for this class is written 20.1f, not 20.10f. As a float it still sorts
        /// after 20.09 and before 20.11, so candidate 10 stays in numeric order in the menu.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 10; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.11f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit11", AttributePreferences.Checkable)]
    public class SwitchUnitOperation11 : SwitchUnitOperation
    {
        /// <summary>
        /// Eleventh candidate. Priority 20.11 sorts after the 20.1 of candidate 10.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 11; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.12f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit12", AttributePreferences.Checkable)]
    public class SwitchUnitOperation12 : SwitchUnitOperation
    {
        /// <summary>
        /// Twelfth candidate. Its index, ChangeUnit12 key and priority 20.12 move together.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 12; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.13f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit13", AttributePreferences.Checkable)]
    public class SwitchUnitOperation13 : SwitchUnitOperation
    {
        /// <summary>
        /// Thirteenth candidate. Priority 20.13 keeps it between candidates 12 and 14.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 13; }
        }

    }

    /// <summary>
    /// Switch unit options is whether or not an dimensional unit operation applies.
    /// Inheritance Hierarchy:
    /// SwitchUnitOperation1 ... SwitchUnitOperation14
    /// </summary>
    /// <seealso cref="Melmedex.UI.Standard.SwitchUnitOperation" />
    [GuiOperationAttribute("Change Unit")]
    [ContextMenuEntry(ContextMenuName = "TableHeaderButton", Priority = (float)20.14f)]
    [VisibilityAttribute((AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback))]
    [Preferences("ChangeUnit14", AttributePreferences.Checkable)]
    public class SwitchUnitOperation14 : SwitchUnitOperation
    {
        /// <summary>
        /// Last fixed candidate. A fifteenth would need a new subclass with index 15, key
        /// ChangeUnit15 and priority 20.15, so it sorts after this one.
        /// </summary>
        protected override int UnitCandidateIndex
        {
            get { return 14; }
        }

    }
}
