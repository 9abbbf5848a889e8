namespace Melmedex.Core.Commands
{
    /// <summary>Work a command hands to the user interface (in an event's "Action" data) to be done there.</summary>
    public interface IUiAction
    {
        void Execute(IProtectedContext context);
    }
}
