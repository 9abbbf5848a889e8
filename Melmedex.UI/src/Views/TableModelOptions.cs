/*
 * Table model capabilities as [Flags] bits, one per option, valued 1 through 128, so all eight fit
 * in a byte. Options combine with |, so toChangeCellValue | toAllowAddNewRow | toAllowDeleteRow
 * gives 7, and each is tested with & or HasFlag.
 */
using System;

namespace Melmedex.UI.Views
{
    [Flags]
    public enum TableModelOptions
    {        
        toChangeCellValue                                           = 0b_00000001,
        toAllowAddNewRow                                            = 0b_00000010,
        toAllowDeleteRow                                            = 0b_00000100,
        toAllowDeleteColumn                                         = 0b_00001000,
        toReorderColumn                                             = 0b_00010000,
        toPersistUIStatus                                           = 0b_00100000,
        toRestoreSelectedCellWhenNotFocused                         = 0b_01000000,
        toSetRangeValueUsingRowReferenceInsteadOfIndex              = 0b_10000000

    }
}
