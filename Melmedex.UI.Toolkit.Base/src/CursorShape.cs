using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The standard cursor shapes (the values are those the Qt backend passes on). The Curs* names
    /// are the ones the Windows Forms backend maps, each the same shape as its plain name.
    /// </summary>
    [Published]
    public enum CursorShape
    {
        [Published]
        Arrow = 0,
        [Published]
        UpArrow = 1,
        [Published]
        Cross = 2,
        [Published]
        Wait = 3,
        [Published]
        IBeam = 4,
        [Published]
        SizeVer = 5,
        [Published]
        SizeHor = 6,
        [Published]
        SizeBDiag = 7,
        [Published]
        SizeFDiag = 8,
        [Published]
        SizeAll = 9,
        [Published]
        Blank = 10,
        [Published]
        SplitV = 11,
        [Published]
        SplitH = 12,
        [Published]
        PointingHand = 13,
        [Published]
        Forbidden = 14,
        [Published]
        WhatsThis = 15,
        [Published]
        Busy = 16,
        [Published]
        Bitmap = 24,

        CursArrow = Arrow,
        CursUpArrow = UpArrow,
        CursCross = Cross,
        CursWaitCursor = Wait,
        CursIBeam = IBeam,
        CursSizeNS = SizeVer,
        CursSizeWE = SizeHor,
        CursNESW = SizeBDiag,
        CursNWSE = SizeFDiag,
        CursMove = SizeAll,
        CursHSplit = SplitV,
        CursVSplit = SplitH,
        CursHand = PointingHand,
        CursForbidden = Forbidden,
        CursWhatsThis = WhatsThis,
        CursAppStarting = Busy
    }
}
