#region Using Directives

using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Marks a gui operation that takes a strongly typed args class (IGuiOperation&lt;T&gt;); the
    /// registry finds such operations by this interface's name.
    /// </summary>
    [Published(Level = SupportLevel.Extension)]
    public interface ITypedGuiOperationProperties
    {
    }
}
