using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Preference;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// The control panel of one preference category
    /// this is the vertical layout of multiple preference sub-categories, with larger heaer text,
    /// so that it shows the content when it is selected in PreferenceDialog
    /// </summary>
    class PreferenceCategoryPanel2 : PreferenceCategoryLayout
    {
        /// <summary>
        /// Created once and reused; the panel inside it is set again on every call.
        /// </summary>
        private ScrollArea _scrollArea;

        #region CTORs:

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="preferenceCategory"></param>
        /// <param name="topLevelPreferenceCategory"></param>
        internal PreferenceCategoryPanel2( IProtectedContext context, DataReference preferenceCategory, DataReference topLevelPreferenceCategory )
            : base( context, preferenceCategory, topLevelPreferenceCategory )
        {
        }

        #endregion

        /// <summary>
        /// Returns the scrollable view for this category. While the preferred size is still being
        /// measured, dependency initialization is deferred until a later call.
        /// </summary>
        internal ScrollArea GetScrollArea()
        {
            if ( _scrollArea == null )
            {
                _scrollArea = new ScrollArea();
                _scrollArea.BorderStyle = BorderStyle.Inset;
                _scrollArea.HStretchPolicy = StretchPolicy.Always;
            }

            _scrollArea.SetControl( GetPanel() );

            // this is after all controls are added. (as the dialog is alrady opened)
            if (!PreferenceInfo.IsInitializingPrefferedSize)
                InitializeDependency();

            return _scrollArea;
        }

        internal TableLayoutPanel GetPanel()
        {
            if ( _categoryTableLayout == null )
            {
                _categoryTableLayout = new TableLayoutPanel();

                // Padding( left, right, top, bottom ) is assumed here, with 3 above and 6 below
                // each cell.
                _categoryTableLayout.CellPadding = new Padding( _categoryTableLayout.CellPadding.Left,
                    _categoryTableLayout.CellPadding.Right,
                    3, 6 ); // a bit extra on bottom_row
                _categoryTableLayout.SuspendLayout();

                // add one column expand to fill up
                _categoryTableLayout.Columns.Add( TableLayoutSizeType.Percent, 100 );

                // add the header row
                _categoryTableLayout.Rows.Add( TableLayoutSizeType.AutoSize, 20 );

                /////////////////////////////////////////////////////////////////////////
                PreferenceCategoryEntity preferenceCategoryEntity = Context.Project.Bind<PreferenceCategoryEntity>( PreferenceRef );

                // preference category header
                Label categoryLabel = new Label( preferenceCategoryEntity.DisplayText );
                categoryLabel.Alignment = Alignment.Leading;
                categoryLabel.BorderStyle = BorderStyle.Box;

                categoryLabel.BackColor = Utilities.Palette.Blue;
                categoryLabel.ForeColor = Utilities.Palette.White;

                // row major, each pair of the control is (label, widget)
                _categoryTableLayout.Controls.Add( categoryLabel, 0, 0 );

                // Row 0 holds the header, so content starts at row 1. Each row added must be
                // counted, or the next control overlaps it.
                int tableRowCount = 1;

                // This category's own options are shown in an ungrouped sub-panel at level 0, with
                // no group box.
                if (preferenceCategoryEntity.ChildPreferences.Count > 0)
                {
                    PreferenceSubCategoryPanel2 topLevelSubCategory =
                        new PreferenceSubCategoryPanel2( Context, PreferenceRef,
                            TopLevelPreferenceCategory );
                    _subCategoryList.Add(topLevelSubCategory);

                    int subCategoryHeight = 0;
                    TableLayoutPanel subCategoryTableLayout = topLevelSubCategory.GetPanel( ref subCategoryHeight, 0 );

                    _categoryTableLayout.Rows.Add( TableLayoutSizeType.AutoSize, subCategoryHeight );
                    _categoryTableLayout.Controls.Add( subCategoryTableLayout, tableRowCount, 0 );
                    tableRowCount++;
                }

                foreach ( DataReference prefenceCategoryRef in preferenceCategoryEntity.ChildCategories )
                {

                    PreferenceCategoryEntity encap = Context.Project.Bind<PreferenceCategoryEntity>( prefenceCategoryRef );
                    // Branch categories have their own tree nodes and are not embedded here.
                    if (!encap.IsBranch )
                    {
                        PreferenceSubCategoryPanel2 preferenceSubCategory2 =
                            new PreferenceSubCategoryPanel2( Context, prefenceCategoryRef, TopLevelPreferenceCategory );
                        _subCategoryList.Add( preferenceSubCategory2 );

                        int groupRowHeight = 0;
                        // sub category, has group box
                        GroupBox groupBox = preferenceSubCategory2.GetGroupBox( ref groupRowHeight );
                        int heightOffset = 12;
                        _categoryTableLayout.Rows.Add( TableLayoutSizeType.AutoSize, groupRowHeight + heightOffset );

                        // always put into the first column
                        _categoryTableLayout.Controls.Add( groupBox, tableRowCount, 0 );

                        tableRowCount++;
                    }
                }
				
				// if not in the options mode, no features to be loaded
                if (PreferencesDialog2._categoryFeaturesMap.ContainsKey(preferenceCategoryEntity.Name))
                {
                    // Beta features are shown if either setting is on; a null internal setting
                    // counts as off.
                    bool? showBetaOptions = OptionsHelper.ShowBetaOptionsInternal;
                    if (OptionsHelper.ShowBetaOptions || (showBetaOptions.HasValue && (bool)showBetaOptions))
                    { 
                        // create a featuretableLayout
                        List<FeatureInfo> featureInfos = PreferencesDialog2._categoryFeaturesMap[preferenceCategoryEntity.Name];
                        // Built with a null preference reference. Only the feature path
                        // (GetGroupBoxForFeatures) is used, which never binds it.
                        PreferenceSubCategoryPanel2 betaSubCategoryPanel = new PreferenceSubCategoryPanel2(Context, null, TopLevelPreferenceCategory, featureInfos);
                        _subCategoryList.Add(betaSubCategoryPanel);

                        int groupRowHeight = 0;
                        // sub category, has group box
                        GroupBox groupBox = betaSubCategoryPanel.GetGroupBoxForFeatures(ref groupRowHeight);
                        int heightOffset = 12;
                        _categoryTableLayout.Rows.Add(TableLayoutSizeType.AutoSize, groupRowHeight + heightOffset);

                        // always put into the first column
                        _categoryTableLayout.Controls.Add(groupBox, tableRowCount, 0);

                        tableRowCount++;
                    }                
                }

                _categoryTableLayout.ResumeLayout();
                PreferenceControl = _categoryTableLayout;
            }

            // Outside size measurement the dependencies are initialized here, once all controls
            // are added; a later InitializeDependency call does nothing.
            if (!PreferenceInfo.IsInitializingPrefferedSize)
                InitializeDependency();

            return _categoryTableLayout;
        }

        /// <summary>
        /// Forwards to each sub-panel once. Each sub-panel also guards itself against running
        /// twice.
        /// </summary>
        internal void InitializeDependency()
        {
            if (IsDependencyInitialized)
            {
                return;
            }

            foreach (PreferenceSubCategoryPanel2 preferenceSubCategory2 in _subCategoryList)
            {
                preferenceSubCategory2.InitializeDependency();
            }
            IsDependencyInitialized = true;
        }
    }
}
