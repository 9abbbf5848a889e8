using Melmedex.Core.Events;

namespace Melmedex.UI.Views {
  // Observes changes to a Record spec editability evaluator attached to a table model.
  internal class EditabilityChangedObserver : DataReferenceEventObserverBase {
    internal EditabilityChangedObserver(ViewModel dataReferenceTableModel) : base(dataReferenceTableModel) { }

    public override void Receive(IEvent eventInfo) {
      // Table models get a cell-change notice rather than a full update, so the table keeps focus;
      // any other view model gets a full update.
      if (_model is DataReferenceTableModel) {
        // Refreshing the while table makes it lose focus, which is not what we want when coming from a value change in the tree
        _model.NotifyObservers(TableModelEvent.CELLCHANGE);
      } else {
        _model.NotifyObservers(ViewModelEvent.UPDATE);
      }
    }

    /// <summary>
    /// Only events named exactly "EditabilityEvaluatorModification" reach Receive.
    /// </summary>
    public override bool IsMatch(IEvent eventInfo) {
      return eventInfo.Name == "EditabilityEvaluatorModification";
    }
  }
}
