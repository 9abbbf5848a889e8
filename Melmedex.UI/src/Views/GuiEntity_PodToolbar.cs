/*
 * Connects operation metadata to toolbar widgets. GuiEntity_PodToolbar wraps a ToolBar, and its
 * AddItem creates one GuiEntity_PodToolbarButton for each plain-button operation, keeping its
 * child entity list ordered by toolbar priority. Both kinds of entity share one
 * GuiOperationContext built from the owning view. Each button entity copies its initial state from
 * the metadata and registers with the metadata's preferences. A click either goes to
 * ItemClickedCallback when there is no view, or runs the operation through the view with the
 * metadata's context swapped in. A refresh rebuilds text, image and state through UpdateUIState
 * and the metadata's DetermineUIState.
 */
using System;
using System.Linq;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.PodsAndExplorers;
using ToolBar = Melmedex.UI.Toolkit.PodsAndExplorers.ToolBar;
using ToolBarButton = Melmedex.UI.Toolkit.PodsAndExplorers.ToolBarButton;
using Melmedex.Utilities;

namespace Melmedex.UI.Views
{
    internal class GuiEntity_PodToolbar : GuiEntity
    {
        #region members
        /// <summary>
        /// The wrapped toolkit toolbar; visibility and enabling changes on this entity are written
        /// straight to it.
        /// </summary>
        ToolBar _uiObject;
        /// <summary>
        /// Built once from the view in the public constructor and handed to each button entity this
        /// toolbar creates, so their clicks run against the same view.
        /// </summary>
        GuiOperationContext _uiContext;
        #endregion

        /// <summary>
        /// Passes a null parent to the base, which makes the toolbar a top-level entity; the public
        /// constructor chains through here.
        /// </summary>
        private GuiEntity_PodToolbar()
            : base(null)
        {
        }

        public GuiEntity_PodToolbar(View view, ToolBar toolbar)
            : this()
        {
            _uiObject = toolbar;
            _uiContext = new GuiOperationContext(view);
        }

        /// <summary>
        /// The toolbar's own state is derived from its child entities by
        /// SetVisibilityAndEnablingBasedOnChildren, with the refresh arguments passed through
        /// unchanged.
        /// </summary>
        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            SetVisibilityAndEnablingBasedOnChildren(source, invokingControl, invokingView, selectionMetaData);
        }

        #region properties
        public ToolBar Toolbar
        {
            get { return _uiObject; }
            set { _uiObject = value; }
        }
        internal View View { get { return _uiContext.View; } }
        #endregion

        internal void AddItem(GuiOperationMetaData metaData)
        {
            // Only plain buttons are created here. Drop-down buttons, combo boxes, menus and menu
            // items are skipped without notice, so metadata of those kinds yields no entity.
            if (!metaData.IsToolBarDropDownButton && !metaData.IsToolBarComboBox && !metaData.IsMenu && !metaData.IsMenuItem)
            {
                AddToolBarButton(metaData, metaData.ToolBarPriorityValue);
            }
        }

        private GuiEntity_PodToolbarButton AddToolBarButton(GuiOperationMetaData metaData, float priority)
        {
            // The insertion point is computed before the new entity joins _entityList, so the
            // search sees only existing entries. The widget itself is appended to Buttons, while
            // the entity is inserted at the priority position.
            int priorityInsertionPoint = FindPriorityInsertionPoint(priority);
            ToolBarButton toolbarButton = new ToolBarButton();
            Toolbar.Buttons.Add(toolbarButton);
            GuiEntity_PodToolbarButton toolbarEntity = new GuiEntity_PodToolbarButton(this, toolbarButton, metaData);
            // Shares the toolbar's context so the button's click handler can reach the view.
            toolbarEntity.UiContext = _uiContext;
            _entityList.Insert(priorityInsertionPoint, toolbarEntity);
            return toolbarEntity;
        }

        internal override void SetUiEntityVisibleValue(bool value)
        {
            _uiObject.Visible = value;
        }

        internal override void SetUiEntityEnabledValue(bool value)
        {
            _uiObject.Enabled = value;
        }

        /// <summary>
        /// Checkable, checked and default state have no meaning for the toolbar itself, so these
        /// setters do nothing.
        /// </summary>
        internal override void SetUiEntityCheckableValue(bool value) { }
        internal override void SetUiEntityCheckedValue(bool value) { }

        internal override void SetUiEntityDefaultValue(bool value) { }
    }

    internal class GuiEntity_PodToolbarButton : GuiEntity
    {
        #region members
        GuiOperationContext _uiContext;
        ToolBarButton _uiObject;
        #endregion

        #region constructors

        /// <summary>
        /// Enabled and Visible start false, or take the metadata defaults under unit testing, while
        /// the rest of the setup runs. Both are then forced true at the end, after preferences are
        /// hooked up.
        /// </summary>
        internal GuiEntity_PodToolbarButton(GuiEntity parent, ToolBarButton theButton, GuiOperationMetaData metaData)
            : base(parent)
        {
            ToolBarButton = theButton;
            Enabled = UnitTesting ? metaData.DefaultEnabling : false;
            Visible = UnitTesting ? metaData.DefaultVisibility : false;
            Priority = GetPriority(metaData);
            MetaData = metaData;
            EntityName = metaData.Name;
            PreferenceID = metaData.PreferenceID;
            Checkable = metaData.Checkable;
            Checked = metaData.Checked;
            GuiPreferences = metaData.GuiPreferences;
            theButton.Text = metaData.Name;
            // InitButton reads MetaData.Image, so it has to run after MetaData is assigned above.
            InitButton();

            if (metaData.HasPreferences)
            {
                // Each preference records this entity and forwards this entity's
                // GuiEntityChangedEvent handlers, so preference changes reach whoever listens to
                // the button.
                foreach (GuiPreference pref in GuiPreferences.Values)
                {
                    pref.AddEntity(this);
                    pref.GuiEntityChangedEvent += GuiEntityChangedEvent;
                }
            }
            
            // update UI information
            Enabled = true;
            Visible = true;
        }
        #endregion /constructors

        #region properties
        internal GuiOperationContext UiContext
        {
            get { return _uiContext; }
            set { _uiContext = value; }
        }
        ToolBarButton ToolBarButton
        {
            get { return _uiObject; }
            set { _uiObject = value; }
        }
        #endregion /properties

        internal override void SetUiEntityVisibleValue(bool value)
        {
            _uiObject.Visible = value;
        }

        internal override void SetUiEntityEnabledValue(bool value)
        {
            _uiObject.Enabled = value;
        }

        internal override void SetUiEntityCheckableValue(bool value)
        {
            _uiObject.Checkable = value;
        }
        internal override void SetUiEntityCheckedValue(bool value)
        {
            // A checked value is only pushed to the widget when it is checkable; otherwise the
            // call is ignored.
            if (_uiObject.Checkable)
            {
                _uiObject.Checked = value;
            }
        }

        internal override void SetUiEntityDefaultValue(bool value) { }

        #region InitButton
        protected internal virtual void InitButton()
        {
            if (ToolBarButton != null)
            {
                // With an image, the button shows text beside it only when both the global option
                // and the metadata allow it; otherwise it shows the image alone.
                if (MetaData.Image != null)
                {
                    try
                    {
                        ToolBarButton.Image = MetaData.Image;
                        if (OptionsHelper.AllowTextOnToolbarButton && MetaData.DisplayToolBarButtonText)
                            ToolBarButton.DisplayMode = ToolBar.ToolBarDisplayMode.TextBeside;
                        else
                            ToolBarButton.DisplayMode = ToolBar.ToolBarDisplayMode.Image;
                    }
                    catch (ArgumentException)
                    {
                        //
                        // An argument exception can be thrown when DisplayMode is set to TextAlone but no text was provided
                        //
                        ToolBarButton.DisplayMode = ToolBar.ToolBarDisplayMode.TextBeside;
                    }
                }
                else
                {
                    // Without an image the button has to show its text, or it would be blank.
                    ToolBarButton.DisplayMode = ToolBar.ToolBarDisplayMode.TextBeside;
                }

                // Hooks the click handler that runs the operation.
                ToolBarButton.Click += ToolbarButton_Click;
            }
        }
        #endregion InitButton

        private void ToolbarButton_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            // Without a view there is nothing to invoke, so the generic item callback gets fresh
            // event args, and preferences and enabling are not consulted.
            if (_uiContext.View == null)
            {
                ItemClickedCallback(sender, new ToolBarButtonClickEventArgs());
                return;
            }
            if (MetaData.HasPreferences)
            {
                // The new value is computed once from the entity's Checked state, so every
                // checkable preference gets the same value. For example, when Checked is false,
                // each checkable preference is set to true.
                bool toggle = !Checked;
                foreach (GuiPreference pref in _guiPreferences.Values)
                {
                    if (pref.IsCheckable)
                    {
                        pref.CheckedValue = toggle;
                    }
                }
            }
            // A disabled or hidden button still toggles its preferences above but does not run the
            // operation.
            if (Enabled && Visible)
            {
                Application.DoEvents();
                // MetaData.UiContext is pointed at this button's context only for the duration of
                // the call. The finally block restores the previous value even when
                // InvokeOperation throws.
                GuiOperationContext save = MetaData.UiContext;
                try
                {
                    MetaData.UiContext = _uiContext;
                    _uiContext.View.InvokeOperation(MetaData.OpType);
                }
                finally
                {
                    MetaData.UiContext = save;
                }
            }
        }

        internal override void DoRefreshEntity(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            CheckToolBarButtonRestrictions(invokingControl, invokingView, selectionMetaData);
        }

        /// <summary>
        /// Returns the modified flag from UpdateUIState, which this class's override always sets to
        /// true.
        /// </summary>
        internal bool CheckToolBarButtonRestrictions(Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            GuiInformationContext cbInfo;
            bool modified;

            UpdateUIState(null, invokingControl, invokingView, selectionMetaData, out cbInfo, out modified);

            // A null text leaves the current button text in place.
            if (cbInfo.Text != null)
            {
                _uiObject.Text = AdjustUIEntityText(cbInfo.Text);
            }


            // A library image is used only when its name is non-empty and known to the library.
            // Lookup failures are caught and logged, which leaves the current image unchanged.
            // Otherwise the metadata image is used if there is one.
            if (!String.IsNullOrEmpty(cbInfo.Image) && UIManager.Instance.ImageLibrary.Contains(cbInfo.Image))
            {
                try
                {
                    Melmedex.UI.Toolkit.Image menuIcon = UIManager.Instance.ImageLibrary[cbInfo.Image];
                    if (menuIcon != null)
                    {
                        // do not let this null out the image, as this will significantly impact toolbar button size
                        _uiObject.Image = menuIcon;
                    }
                }
                catch
                {
                    Console.WriteLine("Problem getting image {0} from image library", cbInfo.Image);
                }
            }
            else if ((MetaData != null) && (MetaData.Image != null))
            {
                // do not let this null out the image, as this will significantly impact toolbar button size
                _uiObject.Image = MetaData.Image;
            }
            // Applied last, so the state from DetermineUIState wins over anything set earlier in
            // this method.
            SetUIStateFromInfo(cbInfo);
            return modified;
        }

        protected internal override void UpdateUIState(object source, Control invokingControl, View invokingView, SelectionMetaData selectionMetaData, out GuiInformationContext cbInfo, out bool modified)
        {
            modified = true;
            // When no view invoked the refresh, the active workspace is used instead.
            Melmedex.UI.Workspaces.Workspace workspace = (invokingView == null) ? UIManager.Instance.GetActiveWorkspace() : invokingView.Workspace;
            cbInfo = new GuiInformationContext(workspace, invokingView);
            cbInfo.Text = MetaData.DisplayText;
            // Checked is copied only for checkable entries; otherwise cbInfo keeps its own default
            // when DetermineUIState runs.
            if (Checkable)
            {
                cbInfo.Checked = Checked;
            }
            cbInfo.Control = invokingControl;
            cbInfo.Source = source;
            // The metadata gets the final say over the text and state placed in cbInfo.
            MetaData.DetermineUIState(cbInfo, selectionMetaData);
        }
    }
}
