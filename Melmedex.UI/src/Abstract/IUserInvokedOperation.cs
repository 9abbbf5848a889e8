/*
 * An operation that runs against an IUserInteractor handed in by its caller.
 */
namespace Melmedex.UI.Abstract
{
    public interface IUserInvokedOperation
    {
        void Invoke(IUserInteractor gui);
    }
}
