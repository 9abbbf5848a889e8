using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Indicates the type of wrapping that a TextBlock should perform
    /// when the text cannot be displayed in a single line.
    /// </summary>
    public enum TextWrap
    {
        /// <summary>
        /// No wrapping occurs. All the text displays in a single line.
        /// </summary>
        None,

        /// <summary>
        /// Indicates that wrapping occurs on a character by character basis.
        /// Text will wrap around to the next line when the math to display
        /// the text exceeds the text in the bounds of the TextBlock.
        /// <para>
        /// This setting is useful for scenarios where one might have to display a very long string in very small bounds. For example, file pathnames.
        /// </para>
        /// </summary>
        Character,

        /// <summary>
        /// Indicates that wrapping occurs on a word by word basis.
        /// This is suitable for normal text areas, where a line wraps around
        /// when it cannot accomodate a single word. 
        /// </summary>
        Word,

        /// <summary>
        /// Wrap text at word boundaries, and split individual lines at character boundaries if necessary
        /// </summary>
        WordWithSplit,

        NoWrap = None
    }
}
