using System;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Commands
{
    /// <summary>Decides, through the evaluator an add-in registers, whether a property of an entity may be edited.</summary>
    public class EditabilityManager
    {
        private Func<DataReference, string, bool> _evaluator;

        public bool EditabilityEvaluatorRegistered
        {
            get { return _evaluator != null; }
        }

        public void RegisterEditabilityEvaluator(Func<DataReference, string, bool> evaluator)
        {
            _evaluator = evaluator;
        }

        public bool CanEdit(DataReference entity, string propertyName)
        {
            Func<DataReference, string, bool> evaluator = _evaluator;
            return evaluator == null || evaluator(entity, propertyName);
        }
    }
}
