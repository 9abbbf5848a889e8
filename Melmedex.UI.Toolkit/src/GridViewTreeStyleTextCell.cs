/*
 * A preset text cell that applies the tree cell style and middle-left alignment when constructed;
 * it is marked obsolete in favour of style properties.
 */
namespace Melmedex.UI.Toolkit
{
    using System;

    [Obsolete ("This class is no longer necessary and is kept in place only for legacy reasons.  Switch to using a standard GridViewCell and then control tree style via the Cell.Style and Column.Style properties.")]
    public class GridViewTreeStyleTextCell : GridViewTextCell
    {
        public GridViewTreeStyleTextCell(string text): base (text)
        {
            Style = GridViewCellStyle.Tree;
            TextAlignment = Alignment.MiddleLeft;
        }
    }
}
