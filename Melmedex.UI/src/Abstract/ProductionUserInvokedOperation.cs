/*
 * Wraps an IUserInvokedOperation type as a GuiOperation. One T is created at construction, and
 * each Invoke hands it a new ProductionUserInteractor over the given context.
 */
#region Using Directives
#endregion

namespace Melmedex.UI.Abstract
{
    public class ProductionUserInvokedOperation<T> : GuiOperation where T : IUserInvokedOperation, new()
    {
        private readonly IUserInvokedOperation _wrapped;

        public ProductionUserInvokedOperation()
        {
            _wrapped = new T();
        }

        public override void Invoke(GuiOperationContext context)
        {
            _wrapped.Invoke(new ProductionUserInteractor(context));
        }
    }
}
