/*
 * Shows toolbox entries from every registered toolbox model as tabs and items in a palette, with a
 * "View All / Customize..." label below it that opens or closes the AllToolboxFunctionality view.
 * UpdatePalette gets each model's current entries and first lets HandleChangedEntries remove items
 * whose entries changed. UpdateEntry then creates or updates one tab per group and one item per
 * entry, and records which model owns each entry. Refresh runs this rebuild, and a model asks for
 * one by raising RequestedRefresh, which only marks the view dirty. Palette events pass back
 * through the maps to the owning model, and tab styles and expansion are saved to the registry and
 * applied to tabs as they are created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Melmedex.Core.Locale;
using Melmedex.Core.Units;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using Melmedex.UI.Workspaces;
using Palette = Melmedex.UI.Toolkit.Palette;
using Image = Melmedex.UI.Toolkit.Image;
using Color = Melmedex.Utilities.Color;


namespace Melmedex.UI.Views
{
   /// <summary>
   /// The <see cref="ToolboxView" /> class
   /// </summary>
   [RegisterView( ViewName,  ViewCategory.Palette )]
   public class ToolboxView : View
   {
      /// <summary>
      /// Name of this view
      /// </summary>
      public const string ViewName = "Toolbox";

      /// <summary>
      /// Initializes a new instance of the <see cref="ToolboxView"/> class.
      /// </summary>
      /// <param name="name">The name of view</param>
      public ToolboxView( string name ) : base( name )
      {
         _tabText = Message.Format( ViewName );

         // One PaletteTab per group name. UpdateEntry creates a tab the first time its group
         // appears and keeps it across palette rebuilds, so a tab keeps its items and state when
         // the palette hides it.
         _groups = new Dictionary<string, PaletteTab>();
         // The two item maps are kept in step: UpdateEntry adds to both together, and
         // HandleChangedEntries removes from both together.
         _entryToItemMap = new Dictionary<IToolboxEntry, PaletteItem>();
         _itemToEntryMap = new Dictionary<PaletteItem, IToolboxEntry>();
         _entryToModelMap = new Dictionary<IToolboxEntry, IToolboxModel>();
         // Pending per-group state, read from the registry or set before the group's tab exists.
         // UpdateEntry applies it when it creates the tab.
         _initialExpansionState = new Dictionary<string, bool>();
         _initialTabStyles = new Dictionary<string, PaletteTabStyle>();
         _registry = UIManager.Instance.ToolboxModelRegistry;

         // The label's text also records its state: it reads this text while the
         // AllToolboxFunctionality view is closed and _backLabelText while it is open.
         _vafLabelText = Message.Format( "View All / Customize..." );
         _backLabelText = "<< " + Message.Format( "Back" );

         // Image-only label for the left cell of the bottom strip.
         Label viewallfunctionality = new Label();
         viewallfunctionality.Image = UIManager.Instance.ImageLibrary["viewallfunctionality"];
         viewallfunctionality.BorderStyle = BorderStyle.None;

         _label = new Label( _vafLabelText );
         _label.BorderStyle = BorderStyle.None;
         _label.Alignment = Melmedex.UI.Toolkit.Alignment.Center;

         _normalFont = _label.Font;
         // The hover font used by _label_MouseEnter. _label_MouseLeave restores the label's
         // original font.
         _underlinedFont = new Font( _normalFont.FamilyName, _normalFont.PointSize, FontStyle.Italic | FontStyle.Underlined );
         _label.ForeColor = Melmedex.Utilities.Palette.Blue;

         FontMetrics metrics = new FontMetrics( _label );
         // Measured with the italic, underlined hover font, so the column sized from this width
         // below still fits the text while the pointer is over the label.
         _label.Width = (int) ( metrics.MeasureString( _label.Text, _underlinedFont, int.MaxValue ).Width );
         metrics.Dispose();

         _label.MouseDown += new MouseEventDelegate( _label_MouseDown );
         _label.MouseUp += new MouseEventDelegate( _label_MouseUp );
         _label.MouseEnter += new EventDelegate( _label_MouseEnter );
         _label.MouseLeave += new EventDelegate( _label_MouseLeave );

         // Bottom strip with one 25-pixel row. The image column takes the remaining width, and the
         // label column is the measured label width plus 12.
         TableLayoutPanelObsolete modelSwitchPanel = new TableLayoutPanelObsolete();
         modelSwitchPanel.BorderStyle = BorderStyle.Raised | BorderStyle.Filled;
         modelSwitchPanel.AddRow( SizeType.Exact, 25 );
         modelSwitchPanel.AddColumn( SizeType.Percent, 100 );
         modelSwitchPanel.AddColumn( SizeType.Exact, _label.Width + 12 );
         modelSwitchPanel.SetCell( viewallfunctionality, 0, 0 );
         modelSwitchPanel.SetCell( _label, 0, 1 );

         _palette = new Palette();
         _palette.Name = ViewName;
         _palette.EmptyPaletteMessage = Message.Format( "No toolbox items are applicable for the current selection." );

         // The palette fills all the height left above the fixed 25-pixel strip.
         _panel = new TableLayoutPanelObsolete();
         _panel.AddColumn( SizeType.Percent, 100 );
         _panel.AddRow( SizeType.Percent, 100 );
         _panel.AddRow( SizeType.Exact, 25 );
         _panel.SetCell( _palette, 0, 0 );
         _panel.SetCell( modelSwitchPanel, 1, 0 );

         // Starts from the label's margins and changes only the bottom to 2 before assigning them
         // to the strip.
         var verticalPadding = _label.Margins;
         verticalPadding.Bottom = 2;
         modelSwitchPanel.Margins = verticalPadding;

         Control = _panel;
         ChildControls.Add( _palette );
         ChildControls.Add( modelSwitchPanel );

         _palette.DragEnter += new DragEventDelegate( Palette_OnDragEnter );
         _palette.DragDrop += new DragEventDelegate( Palette_OnDragDrop );

         _palette.ItemMouseDoubleClick += new PaletteItemMouseClickEventDelegate( _palette_ItemMouseDoubleClick );
         _palette.SelectionChanged += new PaletteSelectionChangedEventDelegate( _palette_SelectionChanged );
         _palette.MouseUp += new MouseEventDelegate(_palette_MouseUp);

         // Initialize preconfigured models here
         _toolboxModels.AddRange( _registry.CreateModelInstances() );

         // A model's refresh request only marks the view dirty; the palette is rebuilt later in
         // Refresh, not inside the model's event.
         foreach( IToolboxModel model in _toolboxModels )
         {
            model.RequestedRefresh += new EventHandler( ModelRequestedRefresh );
         }

         // Sets the same flag that ModelRequestedRefresh sets, so the palette gets built the first
         // time the view is refreshed.
         Dirty = true;
      }

      /// <summary>
      /// Tells the view that the simulation is about to be shut down
      /// </summary>
      protected internal override void AboutToShutDown()
      {
         TraceWriter.WriteLine( "Shutting down toolbox models" );

         //shut down active toolbox models
         foreach( IToolboxModel model in _models )
         {
            // Only models that implement IToolboxModel2 get a shutdown notice.
            if( model is IToolboxModel2 )
            {
               ((IToolboxModel2)model).AboutToShutDown();
            }
         }
         // if we are the main workspace or if the toolbox model is not shared with all workspaces, shut it down
         foreach( IToolboxModel model in _toolboxModels )
         {
            if( model is IToolboxModel2 )
            {
               // A model shared by all workspaces is shut down only from the main workspace. Other
               // workspaces skip the notice but still unhook the event below.
               if( !_registry.IsSharedToolboxModel( model ) || Workspace.IsMainWorkspace )
               {
                  ((IToolboxModel2)model).AboutToShutDown();
               }
            }
            // Removing with a new delegate works because delegates compare equal when their target
            // and method match.
            model.RequestedRefresh -= new EventHandler( ModelRequestedRefresh );
         }

         if( _label != null )
         {
            _label.MouseDown -= new MouseEventDelegate( _label_MouseDown );
            _label.MouseUp -= new MouseEventDelegate( _label_MouseUp );
            _label.MouseEnter -= new EventDelegate( _label_MouseEnter );
            _label.MouseLeave -= new EventDelegate( _label_MouseLeave );
         }

         if( _palette != null )
         {
            _palette.DragEnter -= new DragEventDelegate( Palette_OnDragEnter );
            _palette.DragDrop -= new DragEventDelegate( Palette_OnDragDrop );
            _palette.ItemMouseDoubleClick -= new PaletteItemMouseClickEventDelegate( _palette_ItemMouseDoubleClick );
            _palette.SelectionChanged -= new PaletteSelectionChangedEventDelegate( _palette_SelectionChanged );
            _palette.MouseUp -= new MouseEventDelegate(_palette_MouseUp);
         }

         base.AboutToShutDown();
      }

      /// <summary>
      /// Disposes the <see cref="ToolboxView"/>
      /// </summary>
      public override void Dispose()
      {
         //dispose active toolbox models
         foreach( IToolboxModel model in _models )
         {
            // Only models that implement IDisposable are disposed.
            if( model is IDisposable )
            {
               (model as IDisposable).Dispose();
            }
         }
         // dispose all toolbox models incase they use just in time load
         foreach( IToolboxModel model in _toolboxModels )
         {
            // Disposes every registered model, active or not.
            if( model is IDisposable )
            {
               (model as IDisposable).Dispose();
            }
         }

         base.Dispose();
      }

      /// <summary>
      /// Saves the View information to registry
      /// </summary>
      /// 
      /// <param name="viewKey">View registry key</param>
      ///
      protected internal override void SaveToRegistry( RegistryKey viewKey )
      {
         foreach( string group in _groups.Keys )
         {
            // Writes "TabStyle:<group>" with the enum name and "TabExpansion:<group>" with a bool.
            // InitFromRegistry reads the same names back.
            viewKey.SetValue( "TabStyle:" + group, _groups[group].Style.ToString() );
            viewKey.SetValue( "TabExpansion:" + group, _groups[group].Expanded );
         }

         base.SaveToRegistry( viewKey );
      }

      /// <summary>
      /// Initializes view settings from the registry
      /// </summary>
      /// 
      /// <param name="viewKey">The registry key</param>
      /// 
      protected internal override void InitFromRegistry( RegistryKey viewKey )
      {
         // Unknown value names are skipped. A value that fails to parse or read is ignored by the
         // catch, so one bad entry does not stop the rest.
         for( int i = 0; i < viewKey.NumberOfValues; i++ )
         {
            string valueName = viewKey.GetValueName( i );
            string nameSuffix = String.Empty;

            try
            {
               if( valueName.StartsWith( "TabStyle:" ) )
               {
                  // 9 is the length of "TabStyle:". For example, "TabStyle:Shapes" gives the group
                  // "Shapes". An empty suffix is skipped.
                  nameSuffix = valueName.Substring( 9 );

                  if( !String.IsNullOrEmpty( nameSuffix ) )
                  {
                     // Enum.Parse throws for a name that is not a PaletteTabStyle member, and the
                     // catch below ignores it. The parsed style stays pending until UpdateEntry
                     // creates that group's tab.
                     _initialTabStyles[nameSuffix] = (PaletteTabStyle)Enum.Parse( typeof( PaletteTabStyle ), viewKey.GetStringValue( valueName ) );
                  }
               }
               else if( valueName.StartsWith( "TabExpansion:" ) )
               {
                  // 13 is the length of "TabExpansion:".
                  nameSuffix = valueName.Substring( 13 );

                  if( !String.IsNullOrEmpty( nameSuffix ) )
                  {
                     _initialExpansionState[nameSuffix] = viewKey.GetBoolValue( valueName );
                  }
               }
            }
            catch( Exception )
            {
               // something wrong happened when trying to retrieve registry value, just ignore and continue
            }
         }

         base.InitFromRegistry( viewKey );
      }

      //event handlers for VAF label - mouse enter and exit to be done here
      private void _label_MouseLeave( object sender, Melmedex.UI.Toolkit.EventArgs args )
      {
         // Also cancels the pending click, so pressing on the label, dragging off and releasing
         // does not toggle the view.
         _label.Font = _normalFont;
         _onVAFLabel = false;
      }

      private void _label_MouseEnter( object sender, Melmedex.UI.Toolkit.EventArgs args )
      {
         _label.Font = _underlinedFont;
      }

      /// <summary>
      /// Acts only when a left-button press started on the label and the pointer has not left it
      /// since.
      /// </summary>
      private void _label_MouseUp( object sender, MouseEventArgs args )
      {
         if( _onVAFLabel )
         {
            // The label text shows the current state: the "View All" text means the view is
            // closed, so this click opens it and switches the label to "Back".
            if( _label.Text == _vafLabelText )
            {
               _label.Text = _backLabelText;

               var allToolView = Workspace.GetView( "AllToolboxFunctionality" ) as AllToolboxFunctionalityView;
               if( allToolView != null && allToolView.TableModel != null )
               {
                  // Unhooks the view's existing table model and assigns the same instance back
                  // before the view is activated.
                  TableModel m = allToolView.TableModel;
                  allToolView.UnhookViewModel( m );
                  allToolView.TableModel = m;
               }
               Melmedex.UI.Workspaces.Workspace.ActivateView( "AllToolboxFunctionality", false, false );
            }
            else
            {
               Melmedex.UI.Workspaces.Workspace.DeactivateView( "AllToolboxFunctionality", false );
               _label.Text = _vafLabelText;
            }
            // Cleared after each click so that the next toggle needs a new press.
            _onVAFLabel = false;
         }
      }
      private void _label_MouseDown( object sender, MouseEventArgs args )
      {
         if( args.Button == MouseButton.Left )
         {
            // Only the left button arms the click that _label_MouseUp handles.
            _onVAFLabel = true;
         }
      }

      //Returns valid entries across all models
      internal System.Collections.Generic.IEnumerable<IToolboxEntry> ApplicableEntries
      {
         get
         {
            // Enumerates _applicableEntries lazily, as last filled by UpdatePalette. Running
            // UpdatePalette while this is being enumerated changes the list, and the list's
            // enumerator then throws.
            foreach( IToolboxEntry toolboxEntry in _applicableEntries )
            {
               yield return toolboxEntry;
            }
         }
      }

      //get's the model the entry belongs to
      internal IToolboxModel GetEntryModel( IToolboxEntry entry )
      {
         // Returns null for an entry that UpdatePalette never mapped or that HandleChangedEntries
         // has since removed.
         if( _entryToModelMap.ContainsKey( entry ) )
         {
            return _entryToModelMap[entry];
         }

         return null;
      }

      private void _palette_SelectionChanged( object sender, PaletteSelectionChangedEventArgs args )
      {
         // Selection changes are ignored while a transaction is open; see
         // ShouldDisableUserInteraction.
         if( ShouldDisableUserInteraction )
         {
            return;
         }

         InvokeOperation( "Palette Selection", delegate()
         {
            IToolboxEntry entry = null;
            // A null selection, or an item with no mapped entry, clears the toolbox selection.
            // Otherwise the selection becomes that single entry.
            if( args.CurrentSelection != null && _itemToEntryMap.TryGetValue( args.CurrentSelection, out entry ) )
            {
               SetSelection( new IToolboxEntry[] { entry } );
            }
            else
            {
               ClearSelection<IToolboxEntry>();
            }
         }, false );
      }

      ///<summary>
      /// Gets localized string to be used as the text for this view's menu item
      ///</summary>
      public override string ViewMenuText
      {
         get
         {
            return Message.Format( ViewName );
         }
      }

      /// <summary>
      /// Rebuilds the palette's tab list from all models. Items are updated in place, and the only
      /// tabs shown are those with at least one visible item from an active model.
      /// </summary>
      internal void UpdatePalette()
      {
         _palette.BeginUpdate();

         // The tabs are removed from the palette only. They stay in _groups with their items,
         // ready to be re-added below.
         _palette.Tabs.Clear();

         List<PaletteTab> visibleTabs = new List<PaletteTab>();
         _applicableEntries.Clear();

         // create the palette and set up the relationship between model, business entry and ui item
         foreach( IToolboxModel model in _toolboxModels )
         {
            bool isActive = model.IsActive( this );
            IToolboxEntry[] ents = model.Entries;

            // Must run before the entry loop, so that stale entries leave the maps and tabs before
            // UpdateEntry adds current ones back.
            HandleChangedEntries( model, ents );

            if( ents != null )
            {
               foreach( IToolboxEntry entry in ents )
               {
                  _entryToModelMap[entry] = model;

                  // Creates the item if it is missing, so the _entryToItemMap lookup below always
                  // finds one.
                  UpdateEntry( entry );

                  // Entries of inactive models still get items, but they are not listed as
                  // applicable and do not make a tab visible.
                  if( isActive )
                  {
                     _applicableEntries.Add( entry );
                  }

                  if( _entryToItemMap[entry].Visible )
                  {
                     PaletteTab tab = _groups[entry.Group];

                     if( isActive )
                     {
                        // Keeps the first-seen order, so tabs appear in model order and then entry
                        // order. For example, entries in groups B, A, B from one active model give
                        // tabs B then A.
                        if( !visibleTabs.Contains( tab ) )
                        {
                           visibleTabs.Add( tab );
                        }
                     }
                  }
               }
            }
         }

         foreach( PaletteTab tab in visibleTabs )
         {
            _palette.Tabs.Add( tab );
         }

         // When the AllToolboxFunctionality view is open and its table model reports that it needs
         // a refresh, the table is notified and the view refreshed together with the palette.
         var AllToolView = Workspace.GetView( "AllToolboxFunctionality" ) as AllToolboxFunctionalityView;
         if( AllToolView != null )
         {
            if( AllToolView.Visible )
            {
               AllToolboxFunctionalityTableModel tableModel = AllToolView.TableModel as AllToolboxFunctionalityTableModel;
               if( tableModel != null && tableModel.NeedRefresh() )
               {
                  tableModel.NotifyObservers( TableModelEvent.UPDATE );
                  AllToolView.Refresh();
               }
            }
         }

         _palette.EndUpdate();
      }

      /// <summary>
      /// The tab for the group of the selected item, or null when nothing is selected or the group
      /// has no tab.
      /// </summary>
      internal Melmedex.UI.Toolkit.PaletteTab ActiveTab
      {
         get
         {
            if( _palette.SelectedItem == null )
            {
               return null;
            }

            IToolboxEntry entry = _itemToEntryMap[_palette.SelectedItem];
            if( entry == null )
            {
               return null;
            }

            PaletteTab toReturn = null;

            if( _groups.TryGetValue( entry.Group, out toReturn ) )
            {
               return toReturn;
            }
            else
            {
               return null;
            }
         }
      }

      /// <summary>
      /// Compares the model's current entries with the clone stored on the previous call. If they
      /// differ, every previously cached entry loses its item, its tab membership and its map
      /// links, so UpdateEntry recreates them as fresh items. Example: cached [A, B] and current
      /// [A, C] differ at index 1, so both A and B are dropped, and A and C are then added back as
      /// new items. A model seen for the first time has no cache and nothing is removed.
      /// </summary>
      private void HandleChangedEntries( IToolboxModel model, IToolboxEntry[] entries )
      {
         bool changed = false;

         if( _cachedEntries.TryGetValue( model, out IToolboxEntry[] cachedEntries ) )
         {
            if( cachedEntries != entries )
            {
               // A change is any of: null on one side only, different lengths, or any element that
               // differs by reference.
               if( cachedEntries == null || entries == null )
               {
                  changed = true;
               }
               else if( cachedEntries.Length != entries.Length )
               {
                  changed = true;
               }
               else
               {
                  for( int i = 0; i < cachedEntries.Length; i++ )
                  {
                     if( cachedEntries[i] != entries[i] )
                     {
                        changed = true;
                        break;
                     }
                  }
               }
            }
            else if( cachedEntries != null && entries != null )
            {
               for( int i = 0; i < cachedEntries.Length; i++ )
               {
                  if( cachedEntries[i] != entries[i] )
                  {
                     changed = true;
                     break;
                  }
               }
            }
         }

         if( changed && cachedEntries != null )
         {
            foreach( IToolboxEntry ent in cachedEntries )
            {
               if( ent != null && _entryToItemMap.TryGetValue( ent, out PaletteItem item ) )
               {
                  PaletteTab tab;
                  // An entry whose group is null or has no tab is still removed from the maps.
                  if( ent.Group != null && _groups.TryGetValue( ent.Group, out tab ) )
                  {
                     tab.Items.Remove( item );
                  }

                  _entryToItemMap.Remove( ent );
                  _entryToModelMap.Remove( ent );
                  _itemToEntryMap.Remove( item );
               }
            }
         }

         // Stores a clone so that changes the model later makes to its own array are detected on
         // the next call.
         _cachedEntries[model] = entries == null ? null : (IToolboxEntry[])entries.Clone();
      }

      /// <summary>
      /// Makes sure the entry's group has a tab and that the entry's item matches its text, image,
      /// enabled state and visibility. Throws ArgumentException when the group is null.
      /// </summary>
      private void UpdateEntry( IToolboxEntry entry )
      {
         if( entry.Group == null )
         {
            throw new ArgumentException( SystemMessage.Format( "entry.Group is null in " + entry.Text ) );
         }

         PaletteTab tab;
         PaletteItem item;

         // First use of a group: any pending expansion or style is applied once and then removed,
         // so it does not override changes made to the tab later.
         if( !_groups.TryGetValue( entry.Group, out tab ) )
         {
            tab = new PaletteTab( entry.Group );
            _groups.Add( entry.Group, tab );

            bool expansionState = false;
            if( _initialExpansionState.TryGetValue( entry.Group, out expansionState ) )
            {
               tab.Expanded = expansionState;
               _initialExpansionState.Remove( entry.Group );
            }
            // The VerticalIcons value is overwritten by TryGetValue, and on a miss the style is
            // not assigned, so the tab keeps its own default.
            PaletteTabStyle tabStyle = PaletteTabStyle.VerticalIcons;
            if( _initialTabStyles.TryGetValue( entry.Group, out tabStyle ) )
            {
               tab.Style = tabStyle;
               _initialTabStyles.Remove( entry.Group );
            }
            // The quick-actions group is always expanded when its tab is created, whatever
            // expansion state was saved.
            if( entry.Group == GuiOperationToolboxModel.QuickActionsGroupName )
            {
               tab.Expanded = true;
            }

            tab.BackColor = PaletteTabColor;
            tab.BorderColor = PaletteTabBorderColor;
         }

         if( entry == null )
         {
            throw new ArgumentNullException( "entry" );
         }

         // Existing item: each property is assigned only when it differs, so unchanged items are
         // left alone.
         if( _entryToItemMap.TryGetValue( entry, out item ) )
         {
            if( item.Text != entry.Text )
               item.Text = entry.Text;

            Image image = entry.Image;

            // When the entry has both an image and a state image, the item shows the two merged,
            // with a transparent background colour.
            if( entry.Image != null && entry.StateImage != null )
            {
               image = Image.CreateMergedImage( entry.Image, entry.StateImage, Melmedex.Utilities.Palette.Transparent );
            }

            if( item.Image != image )
               item.Image = image;

            if( item.Enabled != entry.Enabled )
               item.Enabled = entry.Enabled;

            bool visible = entry.Visible;
            visible = AdjustForATFVisibilityOverride( entry, visible );
            if( item.Visible != visible )
            {
               item.Visible = visible;
            }
         }
         else
         {
            // The new item is added to both maps at once. It copies the entry's Tag, which the
            // double-click handler also uses to match items.
            item = new PaletteItem( entry.Text );
            _entryToItemMap.Add( entry, item );
            _itemToEntryMap.Add( item, entry );

            item.Tag = entry.Tag;
            item.Image = entry.Image;
            item.Enabled = entry.Enabled;

            // The entry's own tooltip text wins. Otherwise the tooltip is looked up from the help
            // id, and it is empty when there is neither.
            string toolTip = String.Empty;
            if( !String.IsNullOrEmpty( entry.ToolTipText ) )
               toolTip = entry.ToolTipText;
            else if( entry.ToolTipHelpId != null )
               toolTip = Help.GetTooltip( entry.ToolTipHelpId );

            item.ToolTipText = toolTip;

            bool visible = entry.Visible;
            visible = AdjustForATFVisibilityOverride( entry, visible );
            item.Visible = visible;
            // The item is added to its tab even when hidden. UpdatePalette decides whether the tab
            // is shown.
            tab.Items.Add( item );
         }
      }

      /// <summary>
      /// The AllToolboxFunctionality table can only hide an entry, never show one that the entry
      /// itself hides. When that view exists but has no table model of this type, one is created
      /// for this view and assigned to it.
      /// </summary>
      private bool AdjustForATFVisibilityOverride( IToolboxEntry entry, bool visible )
      {
         AllToolboxFunctionalityView toolItemGrid = Workspace.GetView( "AllToolboxFunctionality", false ) as AllToolboxFunctionalityView;
         if( toolItemGrid != null )
         {
            AllToolboxFunctionalityTableModel ATMD = toolItemGrid.TableModel as AllToolboxFunctionalityTableModel;
            if( ATMD == null )
            {
               ATMD = new AllToolboxFunctionalityTableModel( this );
               toolItemGrid.TableModel = ATMD;
            }
            if( !ATMD.VisibilityOf( entry ) )
            {
               visible = false;
            }
         }

         return visible;
      }

      private void ModelRequestedRefresh( object sender, System.EventArgs e )
      {
         Dirty = true;
      }

      /// <summary>
      /// The first active model that accepts the drag becomes the drop target. A model that throws
      /// is logged to the console and treated as refusing, and the next model is tried.
      /// </summary>
      private void Palette_OnDragEnter( object sender, DragEventArgs args )
      {
         if( ShouldDisableUserInteraction )
         {
            return;
         }

         foreach( IToolboxModel model in _toolboxModels )
         {
            if( model.IsActive( this ) == true )
            {
               bool result = false;
               try
               {
                  result = model.OnDragEnter( args, this );
               }
               catch( Exception ex )
               {
                  Console.WriteLine( ex );
               }

               if( result == true )
               {
                  _dropModel = model;
                  return;
               }
            }
         }
      }

      /// <summary>
      /// The drop goes only to the model chosen in DragEnter. It is cleared afterwards, so a later
      /// drop with no accepted DragEnter does nothing, and the palette is then rebuilt at once.
      /// </summary>
      private void Palette_OnDragDrop( object sender, DragEventArgs args )
      {
         if( ShouldDisableUserInteraction )
         {
            return;
         }

         if( _dropModel == null )
         {
            return;
         }

         _dropModel.OnDragDrop( args, this );

         _dropModel = null;

         UpdatePalette();
      }

      private void _palette_ItemMouseDoubleClick( object sender, PaletteItemMouseClickEventArgs args )
      {
         if( ShouldDisableUserInteraction )
         {
            return;
         }

         // When the clicked item is not a key of the map, the entry is found through the first
         // mapped item whose non-null Tag equals the clicked item's Tag.
         if( !_itemToEntryMap.TryGetValue( args.PaletteItem, out IToolboxEntry entry ) )
         {
            foreach( KeyValuePair<PaletteItem, IToolboxEntry> kvp in _itemToEntryMap )
            {
               object key = kvp.Key.Tag;
               object arg = args.PaletteItem.Tag;
               if( key != null && arg != null && key.Equals( arg ) )
               {
                  entry = kvp.Value;
                  break;
               }
            }
         }

         // The model gets the double-click only when the entry is enabled, its own Visible flag is
         // set and it has an owning model.
         if( entry != null && entry.Enabled && entry.Visible && _entryToModelMap.TryGetValue( entry, out IToolboxModel model ) )
         {
            model.OnEntryDoubleClicked( entry, this );
         }
      }

      private void _palette_MouseUp( object sender, MouseEventArgs args )
      {
         if( args.Button == MouseButton.Right )
         {
            ShowContextMenu( _palette );
         }
      }

      /// <summary>
      /// _loadingDisplay stops a nested Refresh from rebuilding the palette while a rebuild is
      /// running. The label is still updated in that case.
      /// </summary>
      public override void Refresh()
      {
         UpdateVAFLabel();

         if( _loadingDisplay == true )
         {
            return;
         }

         _loadingDisplay = true;

         UpdatePalette();

         _loadingDisplay = false;
      }

      /// <summary>
      /// Updates the VAF label based on whether the VAF view is visible 
      /// </summary>
      internal void UpdateVAFLabel()
      {
         // The label is empty when the AllToolboxFunctionality view does not exist. Otherwise its
         // text names what a click will do.
         var af = Workspace.GetView( "AllToolboxFunctionality" );
         {
            if( af == null )
            {
               _label.Text = String.Empty;
               return;
            }
         }
         _label.Text = ( af.Visible ) ? _backLabelText : _vafLabelText;
      }


      /// <summary>
      /// Gets the expanded state
      /// </summary>
      /// 
      /// <param name="group">Group</param>
      /// 
      /// <returns>Expansion state</returns>
      /// 
      public bool GetIsExpanded( string group )
      {
         // False for a group with no tab yet, even when a pending expansion state for it is true.
         return _groups.TryGetValue( group, out PaletteTab tab ) && tab.Expanded;
      }


      /// <summary>
      /// Sets the expanded state
      /// </summary>
      /// 
      /// <param name="group">Group</param>
      /// <param name="expansionState">Expansion state</param>
      /// 
      public void SetIsExpanded( string group, bool expansionState )
      {
         // For a group with no tab yet, the state is kept as pending and applied when UpdateEntry
         // creates the tab.
         if( _groups.TryGetValue( group, out PaletteTab tab ) )
         {
            tab.Expanded = expansionState;
         }
         else
         {
            _initialExpansionState[group] = expansionState;
         }
      }

      /// <summary>
      /// Expands every existing tab and records the same value as pending state.
      /// </summary>
      internal void ExpandAllGroups()
      {
         foreach( string group in _groups.Keys )
         {
            _groups[group].Expanded = true;
            _initialExpansionState[group] = true;
         }
      }

      /// <summary>
      /// Marks the view dirty so the next refresh rebuilds the palette with the changed visibility.
      /// </summary>
      internal void NotifyVAFModified()
      {
         Dirty = true;
      }

      internal void CollapseAllGroups()
      {
         foreach( string group in _groups.Keys )
         {
            _groups[group].Expanded = false;
            _initialExpansionState[group] = false;
         }
      }

      /// <summary>
      /// Re-applies pending expansion and style to tabs that already exist. Unlike UpdateEntry, it
      /// leaves the pending values in place.
      /// </summary>
      private void UpdateExpandsAndStyles()
      {
         foreach( string groupName in _groups.Keys )
         {
            if( _initialExpansionState.ContainsKey( groupName ) )
            {
               _groups[groupName].Expanded = _initialExpansionState[groupName];
            }

            if( _initialTabStyles.ContainsKey( groupName ) )
            {
               _groups[groupName].Style = _initialTabStyles[groupName];
            }
         }
      }

      /// <summary>
      /// True while a transaction is open (TotalLevel of 1 or more). If the TESTBENCH_RUN
      /// environment variable is set to any value, this check is skipped and interaction is always
      /// allowed.
      /// </summary>
      private bool ShouldDisableUserInteraction
      {
         get
         {
            if( Environment.GetEnvironmentVariable( "TESTBENCH_RUN" ) != null )
            {
               return false;
            }
            else
            {
               return UIManager.Instance.Transaction.TotalLevel >= 1;
            }
         }
      }

      /// <summary>
      /// Gray fill and darker gray border, given to each tab when UpdateEntry creates it.
      /// </summary>
      public static readonly Color PaletteTabColor = new Color( 200, 200, 200, 255 );
      public static readonly Color PaletteTabBorderColor = new Color( 128, 128, 128, 255 );

      private TableLayoutPanelObsolete _panel;
      private Label _label;
      private Palette _palette;
      /// <summary>
      /// Set while Refresh runs UpdatePalette, so a nested Refresh returns early.
      /// </summary>
      private bool _loadingDisplay;

      private Dictionary<string, PaletteTab> _groups;
      private Dictionary<IToolboxEntry, PaletteItem> _entryToItemMap;
      private Dictionary<PaletteItem, IToolboxEntry> _itemToEntryMap;
      private Dictionary<IToolboxEntry, IToolboxModel> _entryToModelMap;

      private Dictionary<string, bool> _initialExpansionState;
      private Dictionary<string, PaletteTabStyle> _initialTabStyles;

      /// <summary>
      /// Static, but assigned again by each instance's constructor.
      /// </summary>
      private static ToolboxModelRegistry _registry;
      private string _vafLabelText;
      private string _backLabelText;
      private Font _normalFont;
      private Font _underlinedFont;
      /// <summary>
      /// Set by a left-button press on the label and cleared on leave or release.
      /// </summary>
      private bool _onVAFLabel;
      //Keep track of models
      private List<IToolboxModel> _toolboxModels = new List<IToolboxModel>();
      /// <summary>
      /// Entries of models active at the last UpdatePalette, exposed through ApplicableEntries.
      /// </summary>
      private List<IToolboxEntry> _applicableEntries = new List<IToolboxEntry>();

      /// <summary>
      /// Each model's entry array from the previous UpdatePalette, used by HandleChangedEntries.
      /// </summary>
      private Dictionary<IToolboxModel, IToolboxEntry[]> _cachedEntries = new Dictionary<IToolboxModel, IToolboxEntry[]>();

      /// <summary>
      /// The model that accepted the current drag in Palette_OnDragEnter. It is null when none
      /// accepted or after a drop.
      /// </summary>
      private IToolboxModel _dropModel = null;
   }
}
