/*
 * An action run with a gui operation context and property-edit arguments.
 */
namespace Melmedex.UI.Interfaces
{
    public interface IPropertyAction
    {
        void Execute(GuiOperationContext context, PropertyEditActionArgs args);
    }
}
