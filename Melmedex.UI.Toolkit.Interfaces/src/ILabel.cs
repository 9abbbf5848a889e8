/*
 * Label control with text, image, icon, alignment and border style. GetPreferredHeight returns a
 * height for a proposed width, similar to IControl.GetPreferredHeightForWidth.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface ILabel : IControl, System.IDisposable, ITag
    {
        string Text {get; set;}
        IImage Image { get; set; }
        IIcon Icon { get; set; }
        Alignment Alignment { get; set; }
        BorderStyle BorderStyle { get; set; }
        int GetPreferredHeight(int proposedWidth);
        void SetCallbackObject(ILabelCallback obj);
    }
}
