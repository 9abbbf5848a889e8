/*
 * Shows the options dialog, with a tree of preference categories on the left, the selected
 * category's scrollable panel on the right and Restore Defaults, OK and Cancel buttons below. Init
 * first recreates the static maps and collects beta features into _categoryFeaturesMap, then
 * builds the tree, which creates one PreferenceCategoryPanel2 per tree node keyed by display text.
 * A panel's controls are built only when its node is selected, through GetScrollArea. The dialog
 * width comes from the measured width of the longest tree text. OK sends "OK" to every panel,
 * saves preferences and closes only when no panel returned a nonzero result.
 */
using System;
using System.Collections.Generic;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.Preference;
using Melmedex.Core.Preference.Commands;
using Melmedex.Core.Preference.Queries;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

using Message = Melmedex.Core.Locale.Message;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;

namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// PreferenceDialog
    /// </summary>
    class PreferencesDialog2 : Dialog
    {
        private const int InitialSizeBase = 110;
        /// <summary>
        /// LayoutDialog compares the measured tree text width with this value to choose among three
        /// dialog widths.
        /// </summary>
        private const int InitialHalfWidth = 330; // when combined with property grid plus margins, about 660 pixels wide

        /// <summary>
        /// Every width choice in LayoutDialog uses this same height.
        /// </summary>
        private const int InitialHeight = 550;

        /// <summary>
        /// Serves as the right column's percentage in the dialog table and as the size hint of the
        /// Cancel button's column.
        /// </summary>
        private const int CategoryPanelPercentWidth = 70;
        /// <summary>
        /// Computed in LayoutDialog and applied at the end of Init.
        /// </summary>
        private static Size _preferredSize;
        /// <summary>
        /// Recreated empty by every Init, so nothing carries over from an earlier dialog.
        /// </summary>
        internal static Dictionary<string, Dictionary<string, PreferenceWidget2>> preferenceSystemToWidgetsMap;
        /// <summary>
        /// Filled by initPrefereceActions, one entry per root category name that has a registered
        /// action type.
        /// </summary>
        internal static Dictionary<string, IPreferenceAction> prefereceActionsMap;

        private TableLayoutPanel _dialogTableLayout;
        private TableLayoutPanel _btnTableLayout;
        private TreeView _treeView;
        private PreferenceCategoryPanel2 _selectedCategoryPanel;
        private IProtectedContext _context;
        /// <summary>
        /// Keyed by display text, so two categories with the same text share one entry: the later
        /// panel replaces the earlier one, and both nodes show it.
        /// </summary>
        private Dictionary<string, PreferenceCategoryPanel2> _categoryPanelMap = new Dictionary<string, PreferenceCategoryPanel2>();

        internal PreferencesDialog2( GuiOperationContext context )
        {
            _context = context.CommandContext;
            Init();
        }

        /// <summary>
        /// The feature map must be filled before any category panel is built, because a panel reads
        /// it when it first builds its controls.
        /// </summary>
        void Init()
        {
            preferenceSystemToWidgetsMap = new Dictionary<string, Dictionary<string, PreferenceWidget2>>();
            prefereceActionsMap = new Dictionary<string, IPreferenceAction>();

            base.Text = Message.Format( "Options" );
            Style = DialogStyle.CloseButton | DialogStyle.HasFocus | DialogStyle.MaximizeBox | DialogStyle.Resize;
            
            RetrieveUserControllableFeatures();

            LayoutDialog();
            // An empty tree leaves nothing selected.
            if ( _treeView.Nodes.Count > 0 )
            {
                _treeView.SelectNodes( new[] { _treeView.Nodes[0] } );
            }
            Size = _preferredSize;

            // Lets the shared PreferenceInfo state be reset and the controls disposed whenever the
            // dialog closes.
            BeforeClose += Dialog_BeforeClose;
        }

        void Dialog_BeforeClose(object sender, WindowCloseEventArgs args)
        {
            // no parallel Preference Dialogs now
            PreferenceInfo.Reset();

            _treeView.Dispose();
            _dialogTableLayout.Dispose();
        }

        /// <summary>
        /// Groups the user-controllable beta features by category. Display names, and non-empty
        /// sub-category names, are translated with the feature's translation context only when one
        /// is set. The shown state takes the user's entry in OptionsHelper.BetaFeatures when
        /// present; otherwise it takes IsEnabled, which is also passed separately as the default.
        /// For example, a feature enabled by default with a stored false shows as off, with its
        /// default kept as on.
        /// </summary>
        void RetrieveUserControllableFeatures()
        {
            _categoryFeaturesMap = new Dictionary<string, List<FeatureInfo>>();
            var features = Features.Current.GetUserControllableBetaFeatures();
            foreach ( KeyValuePair<string, FeatureState> record in features )
            {
                var category = record.Value.Category;
                var displayName = record.Value.DisplayText;
                if (!string.IsNullOrEmpty(record.Value.TranslationContext))
                {
                    displayName = Message.FormatWithContext(record.Value.TranslationContext, displayName);
                }

                var subCategory = record.Value.SubCategory;
                if(!string.IsNullOrEmpty(subCategory) && !string.IsNullOrEmpty(record.Value.TranslationContext))
                {
                    subCategory = Message.FormatWithContext(record.Value.TranslationContext, subCategory);
                }

                bool status = OptionsHelper.BetaFeatures.ContainsKey(record.Key) ? OptionsHelper.BetaFeatures[record.Key] : record.Value.IsEnabled;                

                FeatureInfo info = new FeatureInfo( record.Key, displayName, category, status, record.Value.IsEnabled, subCategory);
                if ( _categoryFeaturesMap.ContainsKey( category ) )
                {
                    _categoryFeaturesMap[category].Add( info );
                }
                else
                {
                    _categoryFeaturesMap[category] = new List<FeatureInfo> { info };
                }
            }
        }

        /// <summary>
        /// Builds a table with the tree in a 30% column and the panel area in a 70% column, over a
        /// 100% row and a fixed button row. The width uses the measured tree text width w: above
        /// 330 it gives 990, below 220 (330 * 2 / 3 in integer math) it gives 660, and otherwise
        /// 3w, so w = 300 gives 900.
        /// </summary>
        void LayoutDialog()
        {
            // reserve buttons space
            int buttonHeight = LayoutButtons();

            _dialogTableLayout = new TableLayoutPanel();
            _dialogTableLayout.SuspendLayout();

            // add columns for category tree, panel area
            _dialogTableLayout.Columns.Add( TableLayoutSizeType.Percent, 30 );
            _dialogTableLayout.Columns.Add( TableLayoutSizeType.Percent, CategoryPanelPercentWidth );

            _dialogTableLayout.Rows.Add( TableLayoutSizeType.Percent, 100 );
            _dialogTableLayout.Rows.Add( TableLayoutSizeType.Absolute, buttonHeight );

            _treeView = new TreeView();
            int maxStringWidth = PopulateCategoryTree();

            if ( maxStringWidth > InitialHalfWidth )
            {
                _preferredSize = new Melmedex.UI.Toolkit.Drawing.Size( InitialHalfWidth * 3, InitialHeight );
            }
            else if ( maxStringWidth < InitialHalfWidth * 2 / 3 )
            {
                _preferredSize = new Melmedex.UI.Toolkit.Drawing.Size( InitialHalfWidth * 2, InitialHeight );
            }
            else
            {
                _preferredSize = new Melmedex.UI.Toolkit.Drawing.Size( maxStringWidth * 3, InitialHeight );
            }

            Size treeViewSize = _treeView.PreferredSize;

            _dialogTableLayout.Controls.Add( _treeView, 0, 0 );
            _treeView.SelectionChanged += _treeView_SelectionChanged;

            // The button table sits in the bottom row and spans both columns.
            _dialogTableLayout.Controls.Add( _btnTableLayout, 1, 0, 1, 2 ); // a row and a column for the buttons themselfs

            _dialogTableLayout.ResumeLayout();
            SetControl( _dialogTableLayout );
        }

        /// <summary>
        /// Button height is the measured text height of "Restore Defaults" plus 8, and the returned
        /// row height adds 8 more; a text height of 15 gives buttons 23 high and a row 31 high.
        /// Percent rows of 50 above and below center the buttons vertically. Reset goes in column 0
        /// and OK and Cancel go in columns 2 and 3, with the stretching column 1 pushing them
        /// right.
        /// </summary>
        int LayoutButtons()
        {
            Button resetBtn = new Button( Message.Format( "Restore Defaults" ) );
            resetBtn.Click += Reset_Click;
            Button okBtn = new Button( Message.Format( "OK" ) );
            okBtn.Click += OK_Click;
            Button cancelBtn = new Button( Message.Format( "Cancel" ) );
            cancelBtn.Click += Cancel_Click;
            CancelButton = cancelBtn;

            // uniform height for all buttons
            var reset_TextSize =
                Toolkit.Drawing.Graphics.MeasureStringWithNonspecificGraphics( resetBtn.Text, resetBtn.Font );
            int buttonHeight = (int)reset_TextSize.Height + 8;

            _btnTableLayout = new TableLayoutPanel();
            _btnTableLayout.SuspendLayout();

            _btnTableLayout.Columns.Add( TableLayoutSizeType.AutoSize, 120 ); // col 0 
            _btnTableLayout.Columns.Add( TableLayoutSizeType.Percent, 100 );
            _btnTableLayout.Columns.Add( TableLayoutSizeType.AutoSize, 50 ); // col 2
            _btnTableLayout.Columns.Add( TableLayoutSizeType.AutoSize, CategoryPanelPercentWidth ); // col 3

            // the buttons are centered vertically in the middle row
            const int buttonRow = 1;
            _btnTableLayout.Rows.Add( TableLayoutSizeType.Percent, 50 );
            _btnTableLayout.Rows.Add( TableLayoutSizeType.AutoSize, buttonHeight );
            _btnTableLayout.Rows.Add( TableLayoutSizeType.Percent, 50 );

            _btnTableLayout.Controls.Add( resetBtn, buttonRow, 0 );
            _btnTableLayout.Controls.Add( okBtn, buttonRow, 2 );
            _btnTableLayout.Controls.Add( cancelBtn, buttonRow, 3 );

            _btnTableLayout.ResumeLayout();

            return buttonHeight + 8;
        }

        /// <summary>
        /// Looks up the panel by the node's text; every node has an entry because
        /// AddChildCategories adds one for each node it creates. GetScrollArea builds the panel on
        /// its first use and places it in the right-hand cell.
        /// </summary>
        void _treeView_SelectionChanged(object sender, TreeViewSelectionChangedEventArgs args )
        {
            var item = _treeView.SelectedNodes.TryFirst();

            _selectedCategoryPanel = null;
            if ( item != null )
            {
                _selectedCategoryPanel = _categoryPanelMap[item.Text];
            }

            if ( _selectedCategoryPanel != null )
            {
                ScrollArea scrollArea = _selectedCategoryPanel.GetScrollArea();
                _dialogTableLayout.Controls.Add( scrollArea, 0, 1 );
                scrollArea.Visible = true;
            }
        }

        /// <summary>
        /// Restore Defaults affects only the category currently shown.
        /// </summary>
        void Reset_Click(object sender, EventArgs args)
        {
            if ( _selectedCategoryPanel != null )
            {
                _selectedCategoryPanel.ProcessClick( "Reset" );
            }
        }

        /// <summary>
        /// OK_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OK_Click(object sender, EventArgs args)
        {
            // Results are ORed together, so any nonzero value keeps the dialog open; preferences
            // are saved regardless. For example, results 0, 2 and 0 give 2, and the dialog stays
            // open.
            int processResultFlag = 0;

            foreach ( KeyValuePair<string, PreferenceCategoryPanel2> controlParent in _categoryPanelMap )
            {
                PreferenceCategoryPanel2 categoryPanel = controlParent.Value;
                processResultFlag |= categoryPanel.ProcessClick( "OK" );
            }

            // auto save
            SavePreferencesCommand.InvokeAndWait( _context, null );

            if ( processResultFlag == 0 )
            {
                DialogResult = DialogResult.OK;
            }
        }

        void Cancel_Click(object sender, EventArgs args )
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Returns the pixel width of an 'X' string as long as the longest indented tree text plus
        /// 8 characters. A longest length of 20 measures 28 X's in the tree's font.
        /// </summary>
        int PopulateCategoryTree()
        {
            var rootNodes = GetPreferenceRootsQuery.InvokeAndWait( _context );

            int maxStringLength = 0;
            foreach ( DataReference prefenceCategoryRef in rootNodes )
            {
                int maxStringLengthInSubCategories = AddChildCategories( prefenceCategoryRef, prefenceCategoryRef, _treeView.Nodes, 0 );
                if ( maxStringLength < maxStringLengthInSubCategories )
                {
                    maxStringLength = maxStringLengthInSubCategories;
                }
                // Dictionary.Add inside initPrefereceActions throws if two roots with a registered
                // action share a name.
                initPrefereceActions(prefenceCategoryRef.Name);
            }

            const int maxLenOffset = 8;

            // calculate max length
            SizeF maxWidthString = Toolkit.Drawing.Graphics.MeasureStringWithNonspecificGraphics(
                new string( 'X', maxStringLength + maxLenOffset ), _treeView.Font );

            return (int)maxWidthString.Width;
        }

        private void initPrefereceActions(string preferenceSystemName)
        {
            if (Factory<IPreferenceAction>.HasRegisteredType(preferenceSystemName))
            {
                IPreferenceAction preferenceAction = Factory<IPreferenceAction>.CreateInstance(preferenceSystemName);
                prefereceActionsMap.Add(preferenceSystemName, preferenceAction);
            }
        }

        /// <summary>
        /// Adds tree nodes recursively and returns the longest text length, counting 3 characters
        /// per level. For example, "Display" at level 2 counts 7 + 6 = 13. Every child of a root is
        /// shown, but below that only branch categories appear; other categories are shown inside
        /// their parent's panel instead. topLevelPreferenceCategory passes through unchanged to
        /// every panel under a root.
        /// </summary>
        int AddChildCategories( DataReference parent, DataReference topLevelPreferenceCategory, TreeNodeCollection treeNodes, int parentLevel )
        {
            int maxStringLength = 0;

            // prefix tree level indication char numbers
            const int treeIndentLevel = 3;

            PreferenceCategoryEntity parentEntity = _context.Project.Bind<PreferenceCategoryEntity>( parent );

            foreach ( DataReference prefenceCategoryRef in parentEntity.ChildCategories )
            {
                PreferenceCategoryEntity prefenceCategory = _context.Project.Bind<PreferenceCategoryEntity>( prefenceCategoryRef );

                // below the top level, only branch nodes are shown in the tree
                if ( parentLevel == 0 || prefenceCategory.IsBranch )
                {
                    string categoryText = prefenceCategory.DisplayText;
                    int strLen = categoryText.Length + parentLevel * treeIndentLevel;
                    if ( maxStringLength < strLen ) maxStringLength = strLen;

                    TreeNode node = _treeView.GenerateNode( categoryText );
                    treeNodes.Add( node );

                    // Creating the panel builds no controls; that waits until the node is
                    // selected.
                    _categoryPanelMap[categoryText] = new PreferenceCategoryPanel2( _context, prefenceCategoryRef, topLevelPreferenceCategory );

                    int maxStringLengthInSubCategories = AddChildCategories( prefenceCategoryRef, topLevelPreferenceCategory, node.Nodes, parentLevel + 1 );
                    if ( maxStringLength < maxStringLengthInSubCategories )
                    {
                        maxStringLength = maxStringLengthInSubCategories;
                    }
                }
            }
            return maxStringLength;
        }
        /// <summary>
        /// Maps a feature category to its features. Filled by RetrieveUserControllableFeatures;
        /// PreferenceCategoryPanel2 reads it by category name to decide whether to add a
        /// beta-feature group box.
        /// </summary>
        internal static Dictionary<string, List<FeatureInfo>> _categoryFeaturesMap = new Dictionary<string, List<FeatureInfo>>();
    }
}
