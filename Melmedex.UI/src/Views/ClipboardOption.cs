/*
 * Clipboard support levels held as single bits, so UserDefinedAndDefault is 6 (4 | 2); the aliases
 * at the end reuse these same values.
 */
namespace Melmedex.UI.Views
{
    public enum ClipboardOption
    {
        NotSupported = 0b_00000000,
        Disabled = 0b_00000001,
        DefaultFormat = 0b_00000010,
        UserDefinedOnly = 0b_00000100,
        UserDefinedAndDefault = UserDefinedOnly | DefaultFormat ,
        // Names the models give to the values above.
        None = NotSupported, No = NotSupported, Empty = DefaultFormat, AllowedExternal = DefaultFormat,
        ContentSizeUnchanged = DefaultFormat, Both = UserDefinedAndDefault,
    }
}
