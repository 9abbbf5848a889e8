/*
 * Keeps the workspace's outline property table in step with what is selected in its "Data" view.
 * The constructor subscribes to selection events for DataReference and IExploreEntities. Receive
 * gathers the references selected through explorer items and directly, drops table rows for
 * references no longer selected, adds rows for new ones and sets the table label. _lastSelected
 * carries the set of referenced rows from one event to the next, and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using static Melmedex.UI.Standard.ExploreOperation;
using Melmedex.UI.Views;

namespace Melmedex.UI.Selection
{
  internal class OutlineSelectionMediator : IEventObserver
  {
    private Workspaces.Workspace _workspace;
    /// <summary>
    /// References that currently have rows in the table model: each was passed to AddProperties and
    /// not yet to RemoveProperties.
    /// </summary>
    private List<DataReference> _lastSelected = new List<DataReference>();

    internal OutlineSelectionMediator(Workspaces.Workspace workspace)
    {
      _workspace = workspace;
      UIManager.Instance.EventManager.Subscribe(this, new UISelectionEventFilterMultiple(new Type[] { typeof(DataReference), typeof(IExploreEntities) }));
    }

    #region IEventObserver Members

    public void Receive(IEvent eventInfo)
    {
      UISelectionEvent eventToHandle = eventInfo as UISelectionEvent;
      // An event with no view is ignored before eventToHandle.View.Workspace is read.
      if (eventToHandle == null || eventToHandle.View == null || eventToHandle.View.Workspace != _workspace)
      {
        return;
      }

      View currentView = eventToHandle.View;

      if (currentView == null || currentView.Name != "Data")
      {
        return;
      }

      List<DataReference> selectedItems = new List<DataReference>();

      UISelection<IExploreEntities> currentExplorerSelection = currentView.GetSelection<IExploreEntities>();
      Dictionary<DataReference, IExploreEntities> explorerItemsDictionary = new Dictionary<DataReference, IExploreEntities>();

      if ( currentExplorerSelection != null )
      {
        foreach (IExploreEntities explorerItem in currentExplorerSelection.Items)
        {
          selectedItems.AddRange(explorerItem.ExplorerEntities);

          foreach ( DataReference dref in explorerItem.ExplorerEntities )
          {
            // Records which explorer item supplied each reference, so its commit mode and initial
            // changes can be used below; Dictionary.Add throws if two explorer items yield the
            // same reference, and that exception leaves Receive.
            explorerItemsDictionary.Add( dref, explorerItem );
          }
        }
      }

      UISelection<DataReference> currentSelection = eventToHandle.GetSelection<DataReference>();
      if (currentSelection.Count > 0)
      {
        selectedItems.AddRange(currentSelection.Items);
      }

      DataReferenceTableModel model = DataReferenceTableModel.GetInstance(_workspace);

      // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
      for (int i = _lastSelected.Count - 1; i >= 0; i--)
      {
        if (selectedItems.IndexOf(_lastSelected[i]) < 0)
        {
          model.RemoveProperties(_lastSelected[i]);
          _lastSelected.RemoveAt(i);
        }
      }

      if (selectedItems.Count != 0)
      {
        Toolkit.GridView gridView = currentView.Control as Toolkit.GridView;
        string str = string.Empty;
        if (gridView != null && gridView.SelectedCells.Count > 0)
        {
          // The label is built from the start of the first selected cell, with the row index
          // raised by one and the column index passed unchanged.
          str = IDManager.GetAlphabeticLabelFromCoordinate(new Coordinate() { Row = gridView.SelectedCells[0].StartRowIndex + 1, Column = gridView.SelectedCells[0].StartColumnIndex });
        }

        foreach (DataReference item in selectedItems)
        {
          if (_lastSelected.IndexOf(item) < 0)
          {
            // References from explorer items use that item's commit mode and its optional initial
            // changes; directly selected references commit immediately.
            if ( explorerItemsDictionary.ContainsKey( item ) )
            {
              model.AddProperties( item, explorerItemsDictionary[item].CommitModeInPropertyView );

              Dictionary<string, object> initialChanges = explorerItemsDictionary[item].GetInitialChanges( item );
              if ( initialChanges != null )
              {
                model.SetInitialChanges( item, initialChanges );
              }
            }
            else
            {
              model.AddProperties(item, PropertyEditCommitMode.Immediate);
            }
            _lastSelected.Add(item);

            // With multi-selection off, at most one new reference is added per event; references
            // already in _lastSelected are skipped without stopping the loop.
            if (!OptionsHelper.MultiSelectionInOutlineViewEnabled)
            {
              break;
            }
          }
        }

        // The first entry comes from an explorer item when there is one, because explorer
        // references were added to selectedItems before the direct selection.
        model.Label = Message.Format("Outline {0}: {1}", str, selectedItems[0].BaseName);
      }
      else
      {
        model.Label = View.NoData;
      }
    }

    public void Dispose()
    {
      if (UIManager.Instance.EventManager != null)
      {
        UIManager.Instance.EventManager.Unsubscribe(this);
      }
    }

    #endregion
  }
}
