using System;
using Melmedex.Core.Units;
using Melmedex.Core.DataModel;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Table cell whose edit button runs a GUI operation. The operation's registered metadata
    /// supplies the edit info, the button image and the button tooltip.
    /// </summary>
    public class GuiOperationTableCellInfo : TableCellInfo
    {
        #region Public
        public GuiOperationTableCellInfo(Type guiOpType)
            : this(guiOpType, String.Empty)
        {
        }

        public GuiOperationTableCellInfo(Type guiOpType, string displayText)
            : this(guiOpType, null, displayText)
        {
        }

        public PropertyEditActionRegistry.ActivationMode ActivationMode = PropertyEditActionRegistry.ActivationMode.ByButton;

        public GuiOperationTableCellInfo(Type guiOpType, GuiOperationArgs args, string displayText)
            : base(new GuiOperationSpec(guiOpType), displayText)
        {
            // When no metadata is registered for the type, md is null. EditInfo then stays unset,
            // and GuiOpType, Args and Enabled dereference a null EditInfo.
            var md = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(guiOpType);

            //create default args if needed
            if ((args == null) && (md != null) && (md.ArgsType != null))
                args = Activator.CreateInstance(md.ArgsType) as GuiOperationArgs;

            if (md != null)
            {
                     EditInfo = new EditInfo(md, args);
                 ButtonImage = md.Image;
                 ButtonToolTip = md.DisplayText;
            }
            // Setting BackColor also marks it as explicitly set, so table defaults no longer
            // override it.
            if (OptionsHelper.NewLookAndFeel)
            {
                 BackColor = TableView.ReadWriteCellColor;
            }
        }

        /// <summary>
        /// Creation of a table cell with a delegate Gui operation.
        /// </summary>
        /// <param name="action">The action delegate which represent the operation itself</param>
        /// <param name="args">The argument of the operation</param>
        /// <param name="displayText">The display text of the cell</param>
        [PublishedAttribute(Level = SupportLevel.PrivateForPrireza)]
        internal GuiOperationTableCellInfo(DelegateGuiOperation<GuiOperationArgs>.ActionHandler action, GuiOperationArgs args, string displayText)
            : base(new GuiOperationSpec(), displayText)
        {
            // The base constructor already stored displayText. Setting it again here leaves the
            // same value.
            this.DisplayText = displayText;
            var guiOpDeleg = new DelegateGuiOperation<GuiOperationArgs>(displayText, action);
            // The display text doubles as the operation name and the metadata label. An empty
            // display text gives an unnamed operation.
            var md = GuiOperationMetaData.BuildTypedGuiOperationEntry(displayText, null, null, 0, guiOpDeleg);
            EditInfo = new EditInfo(md, args);
             if (OptionsHelper.NewLookAndFeel)
             {
                 BackColor = TableView.ReadWriteCellColor;
             }
        }
        #endregion

        #region Private
        /// <summary>
        /// Returns the GuiOperation Type
        /// The type of the operation to be invoked when the [...] edit button
        /// is clicked in this cell.
        /// </summary>
        internal GuiOperationMetaData GuiOpType
        {
            get { return EditInfo.GuiOpType; }
        }

        public GuiOperationArgs Args
        {
            get { return EditInfo.EditArgs; }
            set { EditInfo.EditArgs = value; }
        }
        /// <summary>
        /// Controls whether the [...] button is enabled or disabled
        /// </summary>
        public bool Enabled
        {
            get { return EditInfo.Enabled; }
            set { EditInfo.Enabled = value; }
        }

        /// <summary>
        /// Overrides TableCellInfo.DisplayText so that it returns the GuiOps's name
        /// if DisplayText hasn't been explicitly set.
        /// </summary>
        public override string DisplayText
        {
            get
            {
                // With an edit button shown, the stored text is returned unchanged, even when
                // empty. The operation name is used as a fallback only when the cell has no edit
                // button.
                if (ShowEditButton)
                {
                    return base.DisplayText;
                }
                else if (String.IsNullOrEmpty(base.DisplayText))
                {
                    // The fallback to the operation's DisplayText applies only when the base text
                    // is null or empty.
                    if (GuiOpType != null)
                        return GuiOpType.DisplayText;
                    else
                        return String.Empty;
                }
                else
                {
                    return base.DisplayText;
                }
            }
            set
            {
                base.DisplayText = value;
            }
        }
        #endregion
    }
}
