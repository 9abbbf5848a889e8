/*
 * Builds the widget table for one preference sub-category and, separately, a beta-feature layout
 * grouped by sub-category with buttons that collapse each group. GetGroupBox and GetPanel create
 * their control once, keep it in a field and return the same instance on later calls. Each call
 * adds the heights of the rows it creates to the caller's ref absoluteRowSize. With subLevel above
 * zero, GetPanel also nests a group box for each child category, which recurses through
 * GetGroupBox. InitializeDependency needs the table from GetPanel, because it moves indented
 * widgets to new cells in _categoryTableLayout. The feature layouts are built again on every call
 * and are not cached.
 */
using System;
using System.Collections.Generic;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Core.Preference;
using Melmedex.UI.Toolkit;

using EventArgs = Melmedex.UI.Toolkit.EventArgs;

namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// One preference category sub-level
    /// </summary>
    class PreferenceSubCategoryPanel2 : PreferenceCategoryLayout
    {
        /// <summary>
        /// Holds the group box from whichever of GetGroupBox or GetGroupBoxForFeatures runs first,
        /// so a later call to either one returns that box.
        /// </summary>
        private GroupBox _groupBox;
        /// <summary>
        /// Key that GroupFeatureInfos uses for features whose _subCategory is null.
        /// </summary>
        private const string NoGroup = "NoGroup";
        /// <summary>
        /// Stays empty unless the four-argument constructor replaces it; GetGroupBoxForFeatures
        /// reads it.
        /// </summary>
        private readonly List<FeatureInfo> _featureInfos = new List<FeatureInfo>();
        /// <summary>
        /// Button names in the order GetPanelForFeatures adds them; ClickSubCategoryButton turns a
        /// name's index in this list into a row index.
        /// </summary>
        private List<string> _subCategories = new List<string>();

        #region CTORs:

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="preferenceCategory"></param>
        ///  <param name="topLevelPreferenceCategory"></param>
        internal PreferenceSubCategoryPanel2( IProtectedContext context, DataReference preferenceCategory,
            DataReference topLevelPreferenceCategory )
            : base( context, preferenceCategory, topLevelPreferenceCategory )
        {
        }

        /// <summary>
        /// a ctor for reserved features
        /// </summary>
        /// <param name="context"></param>
        /// <param name="preferenceCategory"></param>
        /// <param name="topLevelPreferenceCategory"></param>
        /// <param name="featureInfos"></param>
        internal PreferenceSubCategoryPanel2( IProtectedContext context, DataReference preferenceCategory,
            DataReference topLevelPreferenceCategory, List<FeatureInfo> featureInfos )
            : base( context, preferenceCategory, topLevelPreferenceCategory )
        {
            // Only the reference to the caller's list is stored, so the panel and the caller share
            // the same list.
            _featureInfos = featureInfos;
        }

        #endregion

        /// <summary>
        /// Wraps GetPanel's table, built at subLevel 1, in a box titled with the category's display
        /// text; absoluteRowSize receives the heights GetPanel adds.
        /// </summary>
        internal GroupBox GetGroupBox(
            ref int absoluteRowSize )
        {
            if ( _groupBox == null )
            {
                PreferenceCategoryEntity preferenceCategoryEntity = Context.Project.Bind<PreferenceCategoryEntity>( PreferenceRef );
                _groupBox = new GroupBox( preferenceCategoryEntity.DisplayText );

                // visibility and enabled from Category Preferences
                if ( preferenceCategoryEntity.Visibility == Visibility.Hidden )
                {
                    // A hidden category hides the whole box, and its enabled state is left
                    // unchanged.
                    _groupBox.Visible = false;
                }
                else
                {
                    // Only the value Enabled leaves the box usable; any other visible state shows
                    // it disabled.
                    _groupBox.Enabled = ( preferenceCategoryEntity.Visibility == Visibility.Enabled );
                }

                // subLevel 1 adds the indent column and lets this category's own child categories
                // nest inside the box.
                TableLayoutPanel categoryTableLayout = GetPanel( ref absoluteRowSize, 1 );

                _groupBox.SetControl( categoryTableLayout );
            }
            return _groupBox;
        }

        /// <summary>
        /// Counterpart of GetGroupBox for beta features: a fixed localized title, with content
        /// taken from _featureInfos instead of a bound category.
        /// </summary>
        internal GroupBox GetGroupBoxForFeatures(
                    ref int absoluteRowSize )
        {
            if ( _groupBox == null )
            {
                _groupBox = new GroupBox( Message.Format( "Beta feature selection" ) );
                TableLayoutPanel categoryTableLayout = GetPanelForFeatures( ref absoluteRowSize, 1, _featureInfos );

                _groupBox.SetControl( categoryTableLayout );
            }
            return _groupBox;
        }

        /// <summary>
        /// Column layout: an optional 4-wide indent column when subLevel &gt; 0, two 16-wide
        /// columns, then a 100% column. Each child preference adds an 8-high spacer row and an
        /// AutoSize control row, and both heights go into absoluteRowSize. With one widget whose
        /// control reports 20, absoluteRowSize grows by 28.
        /// </summary>
        internal TableLayoutPanel GetPanel( ref int absoluteRowSize, int subLevel )
        {
            const int indentWidth = 4;
            if ( _categoryTableLayout == null )
            {
                _categoryTableLayout = new TableLayoutPanel();

                _categoryTableLayout.SuspendLayout();

                int firstColumn = 0;
                if ( subLevel > 0 )
                {
                    // indent for nested level > 0
                    _categoryTableLayout.Columns.Add( TableLayoutSizeType.Absolute, indentWidth );
                    firstColumn = 1;
                }

                // add columns for all options
                int labelWidth = 16;
                // columnCount ends at 3, the two 16-wide columns plus the percent column; this is
                // the span of a widget with no indentation.
                int columnCount = 2;
                _categoryTableLayout.Columns.Add( TableLayoutSizeType.Absolute, labelWidth );
                _categoryTableLayout.Columns.Add( TableLayoutSizeType.Absolute, labelWidth );
                columnCount++;

                _categoryTableLayout.Columns.Add( TableLayoutSizeType.Percent, 100 );

                // Holds the index of the last row added; starting at -1 makes the first row index
                // 0.
                int indexOffset = -1;

                /////////////////////////////////////////////////////////////////////////
                PreferenceCategoryEntity preferenceCategoryEntity =
                    Context.Project.Bind<PreferenceCategoryEntity>( PreferenceRef );

                // fill dependecy widgets into a group box
                foreach ( DataReference prefenceWidgetRef in preferenceCategoryEntity.ChildPreferences )
                {
                    PreferenceWidget2 preferenceWidget2 = new PreferenceWidget2( Context, prefenceWidgetRef, PreferenceRef,
                        TopLevelPreferenceCategory );
                    // Kept for InitializeDependency, which revisits every widget after the layout
                    // exists.
                    _preferenceWidgetList.Add( preferenceWidget2 );

                    int widgetSpaceHeight = 8;

                    // widgets has option from 1-4 widget rows
                    _categoryTableLayout.Rows.Add( TableLayoutSizeType.Absolute, widgetSpaceHeight ); // before each option, for dependency indent
                    indexOffset++;
                    absoluteRowSize += widgetSpaceHeight;

                    int ctlHeight = 0;
                    // ctlHeight comes back from CreateControl and becomes the AutoSize row's size
                    // hint.
                    Control ctl = preferenceWidget2.CreateControl( ref ctlHeight );

                    _categoryTableLayout.Rows.Add( TableLayoutSizeType.AutoSize, ctlHeight );
                    indexOffset++;
                    absoluteRowSize += ctlHeight;

                    // calculate column number for the widget with dependication
                    int column = firstColumn;
                    int width = columnCount;
                    int indentation = preferenceWidget2.DependencyIndentation;
                    // Indentation moves the start column right and shrinks the span. For example,
                    // with firstColumn 1 and width 3, indentation 1 gives column 2 and width 2.
                    // Indentation 3 or more gives column 3 and width 1, the right-most percent
                    // column only.
                    if ( indentation > 0 )
                    {
                        if ( indentation < width )
                        {
                            column += indentation;
                            width -= indentation;
                        }
                        // overflow, override with right-most column
                        else
                        {
                            column += width - 1;
                            width = 1;
                        }
                    }

                    // add control to the table
                    _categoryTableLayout.Controls.Add( ctl, indexOffset, column, 1, width );

                    // Passes the widget's current Visible value to SetVisible once its control is
                    // in the table.
                    preferenceWidget2.SetVisible(preferenceWidget2.Visible);
                }

                // Child categories nest only below the top level; a call with subLevel 0 leaves
                // them to the caller.
                if (subLevel > 0)
                {
                    // fill sub category widgets outside of group box
                    foreach (DataReference prefenceCategoryRef in preferenceCategoryEntity.ChildCategories)
                    {
                        // The nested panel's GetGroupBox calls GetPanel at subLevel 1, so every
                        // deeper level of categories nests recursively in the same way.
                        PreferenceSubCategoryPanel2 preferenceSubCategory2 = new PreferenceSubCategoryPanel2(Context, prefenceCategoryRef, TopLevelPreferenceCategory);
                        _subCategoryList.Add(preferenceSubCategory2);

                        int groupRowHeight = 0;
                        // nested level >1, has group box
                        GroupBox groupBox = preferenceSubCategory2.GetGroupBox(ref groupRowHeight);
                        // Adds 12 to the content height for the row hint, on top of what the
                        // nested box reported.
                        int heightOffset = 12;
                        _categoryTableLayout.Rows.Add(TableLayoutSizeType.AutoSize, groupRowHeight + heightOffset);
                        indexOffset++;

                        // always put into the first column
                        _categoryTableLayout.Controls.Add(groupBox, indexOffset, firstColumn, 1, columnCount);

                        // Each nested box spans every column from firstColumn, and its panel's
                        // Visible value is then passed to SetVisible.
                        preferenceSubCategory2.SetVisible(preferenceSubCategory2.Visible);
                    }
                }

                _categoryTableLayout.ResumeLayout();
                // Exposes the finished table as this panel's PreferenceControl.
                PreferenceControl = _categoryTableLayout;
            }

            return _categoryTableLayout;
        }

        /// <summary>
        /// Groups features by _subCategory and puts null ones under NoGroup. For example, features
        /// with sub-categories A, null, A give A: [first, third] and NoGroup: [second].
        /// </summary>
        internal Dictionary<string, List<FeatureInfo>> GroupFeatureInfos(List<FeatureInfo> featureInfos)
        {
            Dictionary<string, List<FeatureInfo>> subCategoryDict = new Dictionary<string, List<FeatureInfo>>();
            foreach(FeatureInfo featureInfo in featureInfos)
            {
                String subCategory = featureInfo._subCategory ?? NoGroup;
                if (subCategoryDict.ContainsKey(subCategory))
                {
                    subCategoryDict[subCategory].Add(featureInfo);
                }
                else
                {
                    subCategoryDict.Add(subCategory, new List<FeatureInfo> {featureInfo});
                }
            }

            return subCategoryDict;
        }

        /// <summary>
        /// Builds a one-column table, plus the indent column when subLevel &gt; 0. When there is
        /// more than one group, each group adds a button and then its feature panel, so group k's
        /// button is at row 2k and its panel at row 2k+1, which ClickSubCategoryButton relies on.
        /// With a single group only the panel is added and no button is created.
        /// </summary>
        internal TableLayoutPanel GetPanelForFeatures( ref int absoluteRowSize, int subLevel, List<FeatureInfo> featureInfos )
        {
            const int indentWidth = 4;

            int indexOffset = -1;

            TableLayoutPanel categoryTableLayout = new TableLayoutPanel();

            int firstColumn = 0;
            if ( subLevel > 0 )
            {
                // indent for nested level > 0
                categoryTableLayout.Columns.Add( TableLayoutSizeType.Absolute, indentWidth );
                firstColumn = 1;
            }
            categoryTableLayout.Columns.Add( TableLayoutSizeType.Percent, 100 );

            Dictionary<String, List<FeatureInfo>> subCategoryDict = GroupFeatureInfos(featureInfos);
            // A single group, even NoGroup alone, gets no toggle button.
            bool isMultiSubCategories = subCategoryDict.Count > 1;

            foreach(KeyValuePair<String, List<FeatureInfo>> pair in subCategoryDict)
            {
                
                // add the sub category button if there are multiple sub categories
                if (isMultiSubCategories)
                {
                    indexOffset++;
                    var subCategoryName = pair.Key;
                    Button button = new Button(subCategoryName);
                    // The name is recorded in the same order as the rows, which keeps a name's
                    // list index consistent with its row position.
                    _subCategories.Add(subCategoryName);

                    button.Click += ClickSubCategoryButton;
                    categoryTableLayout.Controls.Add(button, indexOffset, firstColumn);
                }

                //add the corresponding feature panel
                indexOffset++;
                TableLayoutPanel panel = GetPanelForFeaturesPerSubCategory(ref absoluteRowSize, subLevel, pair.Value );
                categoryTableLayout.Controls.Add( panel, indexOffset, firstColumn );

            }

            return categoryTableLayout;
        }

        /// <summary>
        /// Toggles one group's feature panel. The button's index k in _subCategories selects row
        /// 2k+1; for the second button that is row 3. An AutoSize row becomes Absolute with height
        /// 0, which collapses the panel, and an Absolute row goes back to AutoSize. IndexOf returns
        /// the first match, so the button text must equal a unique group name.
        /// </summary>
        internal void ClickSubCategoryButton(object sender, EventArgs args)
        {
            Button button = sender as Button;
            if (button != null)
            {
                // The button's parent is the table built by GetPanelForFeatures.
                TableLayoutPanel parent = (TableLayoutPanel)button.Parent;
                int subCategoryIndex = _subCategories.IndexOf(button.Text);
                TableLayoutRow row = parent.Rows[subCategoryIndex * 2 + 1];

                if (row.SizeType == TableLayoutSizeType.AutoSize)
                {
                    row.SizeType = TableLayoutSizeType.Absolute;
                    row.Height = 0;
                }
                else
                {
                    row.SizeType = TableLayoutSizeType.AutoSize;
                }
            }
        }

        /// <summary>
        /// Builds one group's feature list. The indent column is 4 × subLevel wide (4 at subLevel
        /// 1), and the remaining single column holds the features. Each feature adds an 8-high
        /// spacer row and an AutoSize row. Its FeatureWidget is kept in
        /// _featurePreferenceWidgetList.
        /// </summary>
        internal TableLayoutPanel GetPanelForFeaturesPerSubCategory(ref int absoluteRowSize, int subLevel, List<FeatureInfo> featureInfos)
        {
            const int indentWidth = 4;

            TableLayoutPanel categoryTableLayout = new TableLayoutPanel();

            categoryTableLayout.SuspendLayout();

            int firstColumn = 0;
            if (subLevel > 0)
            {
                // indent for nested level > 0
                categoryTableLayout.Columns.Add(TableLayoutSizeType.Absolute, indentWidth * subLevel);
                firstColumn = 1;
            }

            // add columns for all options
            int columnCount = 1;

            categoryTableLayout.Columns.Add(TableLayoutSizeType.Percent, 100);

            int indexOffset = -1;

            /////////////////////////////////////////////////////////////////////////

            foreach (FeatureInfo featureInfo in featureInfos)
            {
                int widgetSpaceHeight = 8;

                // widgets has option from 1-4 widget rows
                categoryTableLayout.Rows.Add(TableLayoutSizeType.Absolute, widgetSpaceHeight); // before each option, for dependency indent
                indexOffset++;
                absoluteRowSize += widgetSpaceHeight;

                int ctlHeight = 0;
                FeatureWidget featureWidget2 = new FeatureWidget(featureInfo);
                _featurePreferenceWidgetList.Add(featureWidget2);
                // absoluteRowSize itself goes to CreateControlForFeature by ref, and ctlHeight is
                // never assigned after 0, so the row hint below is 0 and adding ctlHeight changes
                // nothing.
                Control ctl = featureWidget2.CreateControlForFeature(ref absoluteRowSize, featureInfo);

                categoryTableLayout.Rows.Add(TableLayoutSizeType.AutoSize, ctlHeight);
                indexOffset++;
                absoluteRowSize += ctlHeight;

                // calculate column number for the widget with dependication
                int column = firstColumn;
                // Features have no dependency indentation here, so each one spans the single
                // remaining column.
                int width = columnCount;

                // add control to the table
                categoryTableLayout.Controls.Add(ctl, indexOffset, column, 1, width);
            }

            categoryTableLayout.ResumeLayout();

            return categoryTableLayout;
        }

        /// <summary>
        /// Runs once per panel because the IsDependencyInitialized flag guards it. Each widget
        /// first initializes its dependencies, and its DependencyIndentation is then read again.
        /// The control moves right from its current cell and its span shrinks by that amount. For
        /// example, span 3 at column 1 with indentation 1 gives column 2 and span 2, and
        /// indentation 3 or more leaves span 1 on the right-most column.
        /// </summary>
        internal void InitializeDependency()
        {
            if (IsDependencyInitialized)
            {
                return;
            }

            foreach (PreferenceWidget2 prefenceWidget2 in _preferenceWidgetList)
            {
                prefenceWidget2.InitializeDependency( true );

                int indentation = prefenceWidget2.DependencyIndentation;
                if ( indentation > 0 )
                {
                    int row = 0;
                    int column = 0;
                    int rowSpan = 0;
                    int columnSpan = 0;
                    // The control moves only when the table reports its current location.
                    if ( _categoryTableLayout.Controls.GetControlLocation( prefenceWidget2.PreferenceControl,
                                                                          ref row, ref column, ref rowSpan, ref columnSpan ) )
                    {
                        if ( indentation < columnSpan )
                        {
                            column += indentation;
                            columnSpan -= indentation;
                        }
                        // overflow, override with right-most column
                        else
                        {
                            column += columnSpan - 1;
                            columnSpan = 1;
                        }

                        // The new cell and span are applied by removing the control and adding it
                        // again.
                        _categoryTableLayout.Controls.Remove( prefenceWidget2.PreferenceControl );
                        _categoryTableLayout.Controls.Add( prefenceWidget2.PreferenceControl, row, column, rowSpan, columnSpan );
                    }
                }
            }
            IsDependencyInitialized = true;
        }
    }
}
