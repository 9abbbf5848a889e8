/*
 * Lists two responses to a preference action: show a dialog, or nothing.
 */
using Melmedex.Core.DataModel;

namespace Melmedex.UI.Interfaces
{
    public enum PreferenceActionResponse
    {
        ShowDialog,
        DoNothing,
    }
}
