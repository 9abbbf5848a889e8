using System.Collections.Generic;
using System.Linq;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities
{
    /// <summary>
    /// The Palette defines a set of named colors.
    /// </summary>
    [Published]
    public static class Palette
    {
		#region Colors
        /// <summary>Gets the color White (Red: 0xFF, Green: 0xFF, Blue: 0xFF).</summary>
        [Published]
        public static Color White { get { return new Color(255, 255, 255); } }

        /// <summary>Gets the color Black (Red: 0x00, Green: 0x00, Blue: 0x00).</summary>
        [Published]
        public static Color Black { get { return new Color(0, 0, 0); } }

        /// <summary>Gets the color AliceBlue (Red: 0xF0, Green: 0xF8, Blue: 0xFF).</summary>
        [Published]
        public static Color AliceBlue { get { return new Color(240, 248, 255); } }

        /// <summary>Gets the color AntiqueWhite (Red: 0xFA, Green: 0xEB, Blue: 0xD7).</summary>
        [Published]
        public static Color AntiqueWhite { get { return new Color(250, 235, 215); } }

        /// <summary>Gets the color Aqua (Red: 0x00, Green: 0xFF, Blue: 0xFF).</summary>
        [Published]
        public static Color Aqua { get { return new Color(0, 255, 255); } }

        /// <summary>Gets the color Aquamarine (Red: 0x7F, Green: 0xFF, Blue: 0xD4).</summary>
        [Published]
        public static Color Aquamarine { get { return new Color(127, 255, 212); } }

        /// <summary>Gets the color Azure (Red: 0xF0, Green: 0xFF, Blue: 0xFF).</summary>
        [Published]
        public static Color Azure { get { return new Color(240, 255, 255); } }

        /// <summary>Gets the color Beige (Red: 0xF5, Green: 0xF5, Blue: 0xDC).</summary>
        [Published]
        public static Color Beige { get { return new Color(245, 245, 220); } }

        /// <summary>Gets the color Bisque (Red: 0xFF, Green: 0xE4, Blue: 0xC4).</summary>
        [Published]
        public static Color Bisque { get { return new Color(255, 228, 196); } }

        /// <summary>Gets the color BlanchedAlmond (Red: 0xFF, Green: 0xEB, Blue: 0xCD).</summary>
        [Published]
        public static Color BlanchedAlmond { get { return new Color(255, 235, 205); } }

        /// <summary>Gets the color Blue (Red: 0x00, Green: 0x00, Blue: 0xFF).</summary>
        [Published]
        public static Color Blue { get { return new Color(0, 0, 255); } }

        /// <summary>Gets the color BlueViolet (Red: 0x8A, Green: 0x2B, Blue: 0xE2).</summary>
        [Published]
        public static Color BlueViolet { get { return new Color(138, 43, 226); } }

        /// <summary>Gets the color Brown (Red: 0xA5, Green: 0x2A, Blue: 0x2A).</summary>
        [Published]
        public static Color Brown { get { return new Color(165, 42, 42); } }

        /// <summary>Gets the color BurlyWood (Red: 0xDE, Green: 0xB8, Blue: 0x87).</summary>
        [Published]
        public static Color BurlyWood { get { return new Color(222, 184, 135); } }

        /// <summary>Gets the color CadetBlue (Red: 0x5F, Green: 0x9E, Blue: 0xA0).</summary>
        [Published]
        public static Color CadetBlue { get { return new Color(95, 158, 160); } }

        /// <summary>Gets the color Chartreuse (Red: 0x7F, Green: 0xFF, Blue: 0x00).</summary>
        [Published]
        public static Color Chartreuse { get { return new Color(127, 255, 0); } }

        /// <summary>Gets the color Chocolate (Red: 0xD2, Green: 0x69, Blue: 0x1E).</summary>
        [Published]
        public static Color Chocolate { get { return new Color(210, 105, 30); } }

        /// <summary>Gets the color Coral (Red: 0xFF, Green: 0x7F, Blue: 0x50).</summary>
        [Published]
        public static Color Coral { get { return new Color(255, 127, 80); } }

        /// <summary>Gets the color CornflowerBlue (Red: 0x64, Green: 0x95, Blue: 0xED).</summary>
        [Published]
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }

        /// <summary>Gets the color Cornsilk (Red: 0xFF, Green: 0xF8, Blue: 0xDC).</summary>
        [Published]
        public static Color Cornsilk { get { return new Color(255, 248, 220); } }

        /// <summary>Gets the color Crimson (Red: 0xDC, Green: 0x14, Blue: 0x3C).</summary>
        [Published]
        public static Color Crimson { get { return new Color(220, 20, 60); } }

        /// <summary>Gets the color Cyan (Red: 0x00, Green: 0xFF, Blue: 0xFF).</summary>
        [Published]
        public static Color Cyan { get { return new Color(0, 255, 255); } }

        /// <summary>Gets the color DarkBlue (Red: 0x00, Green: 0x00, Blue: 0x8B).</summary>
        [Published]
        public static Color DarkBlue { get { return new Color(0, 0, 139); } }

        /// <summary>Gets the color DarkCyan (Red: 0x00, Green: 0x8B, Blue: 0x8B).</summary>
        [Published]
        public static Color DarkCyan { get { return new Color(0, 139, 139); } }

        /// <summary>Gets the color DarkGoldenrod (Red: 0xB8, Green: 0x86, Blue: 0x0B).</summary>
        [Published]
        public static Color DarkGoldenrod { get { return new Color(184, 134, 11); } }

        /// <summary>Gets the color DarkGray (Red: 0x40, Green: 0x40, Blue: 0x40).</summary>
        [Published]
        public static Color DarkGray { get { return new Color(64, 64, 64); } }

        /// <summary>Gets the color DarkGreen (Red: 0x00, Green: 0x64, Blue: 0x00).</summary>
        [Published]
        public static Color DarkGreen { get { return new Color(0, 100, 0); } }

        /// <summary>Gets the color DarkKhaki (Red: 0xBD, Green: 0xB7, Blue: 0x6B).</summary>
        [Published]
        public static Color DarkKhaki { get { return new Color(189, 183, 107); } }

        /// <summary>Gets the color DarkMagenta (Red: 0x8B, Green: 0x00, Blue: 0x8B).</summary>
        [Published]
        public static Color DarkMagenta { get { return new Color(139, 0, 139); } }

        /// <summary>Gets the color DarkOliveGreen (Red: 0x55, Green: 0x6B, Blue: 0x2F).</summary>
        [Published]
        public static Color DarkOliveGreen { get { return new Color(85, 107, 47); } }

        /// <summary>Gets the color DarkOrange (Red: 0xFF, Green: 0x8C, Blue: 0x00).</summary>
        [Published]
        public static Color DarkOrange { get { return new Color(255, 140, 0); } }

        /// <summary>Gets the color DarkOrchid (Red: 0x99, Green: 0x32, Blue: 0xCC).</summary>
        [Published]
        public static Color DarkOrchid { get { return new Color(153, 50, 204); } }

        /// <summary>Gets the color DarkRed (Red: 0x8B, Green: 0x00, Blue: 0x00).</summary>
        [Published]
        public static Color DarkRed { get { return new Color(139, 0, 0); } }

        /// <summary>Gets the color DarkSalmon (Red: 0xE9, Green: 0x96, Blue: 0x7A).</summary>
        [Published]
        public static Color DarkSalmon { get { return new Color(233, 150, 122); } }

        /// <summary>Gets the color DarkSeaGreen (Red: 0x8F, Green: 0xBC, Blue: 0x8B).</summary>
        [Published]
        public static Color DarkSeaGreen { get { return new Color(143, 188, 139); } }

        /// <summary>Gets the color DarkSlateBlue (Red: 0x48, Green: 0x3D, Blue: 0x8B).</summary>
        [Published]
        public static Color DarkSlateBlue { get { return new Color(72, 61, 139); } }

        /// <summary>Gets the color DarkSlateGray (Red: 0x2F, Green: 0x4F, Blue: 0x4F).</summary>
        [Published]
        public static Color DarkSlateGray { get { return new Color(47, 79, 79); } }

        /// <summary>Gets the color DarkTurquoise (Red: 0x00, Green: 0xCE, Blue: 0xD1).</summary>
        [Published]
        public static Color DarkTurquoise { get { return new Color(0, 206, 209); } }

        /// <summary>Gets the color DarkViolet (Red: 0x94, Green: 0x00, Blue: 0xD3).</summary>
        [Published]
        public static Color DarkViolet { get { return new Color(148, 0, 211); } }

        /// <summary>Gets the color DeepPink (Red: 0xFF, Green: 0x14, Blue: 0x93).</summary>
        [Published]
        public static Color DeepPink { get { return new Color(255, 20, 147); } }

        /// <summary>Gets the color DeepSkyBlue (Red: 0x00, Green: 0xBF, Blue: 0xFF).</summary>
        [Published]
        public static Color DeepSkyBlue { get { return new Color(0, 191, 255); } }

        /// <summary>Gets the color DimGray (Red: 0x69, Green: 0x69, Blue: 0x69).</summary>
        [Published]
        public static Color DimGray { get { return new Color(105, 105, 105); } }

        /// <summary>Gets the color DodgerBlue (Red: 0x1E, Green: 0x90, Blue: 0xFF).</summary>
        [Published]
        public static Color DodgerBlue { get { return new Color(30, 144, 255); } }

        /// <summary>Gets the color Firebrick (Red: 0xB2, Green: 0x22, Blue: 0x22).</summary>
        [Published]
        public static Color Firebrick { get { return new Color(178, 34, 34); } }

        /// <summary>Gets the color FloralWhite (Red: 0xFF, Green: 0xFA, Blue: 0xF0).</summary>
        [Published]
        public static Color FloralWhite { get { return new Color(255, 250, 240); } }

        /// <summary>Gets the color ForestGreen (Red: 0x22, Green: 0x8B, Blue: 0x22).</summary>
        [Published]
        public static Color ForestGreen { get { return new Color(34, 139, 34); } }

        /// <summary>Gets the color Fuchsia (Red: 0xFF, Green: 0x00, Blue: 0xFF).</summary>
        [Published]
        public static Color Fuchsia { get { return new Color(255, 0, 255); } }

        /// <summary>Gets the color Gainsboro (Red: 0xDC, Green: 0xDC, Blue: 0xDC).</summary>
        [Published]
        public static Color Gainsboro { get { return new Color(220, 220, 220); } }

        /// <summary>Gets the color GhostWhite (Red: 0xF8, Green: 0xF8, Blue: 0xFF).</summary>
        [Published]
        public static Color GhostWhite { get { return new Color(248, 248, 255); } }

        /// <summary>Gets the color Gold (Red: 0xFF, Green: 0xD7, Blue: 0x00).</summary>
        [Published]
        public static Color Gold { get { return new Color(255, 215, 0); } }

        /// <summary>Gets the color Goldenrod (Red: 0xDA, Green: 0xA5, Blue: 0x20).</summary>
        [Published]
        public static Color Goldenrod { get { return new Color(218, 165, 32); } }

        /// <summary>Gets the color Gray (Red: 0x80, Green: 0x80, Blue: 0x80).</summary>
        [Published]
        public static Color Gray { get { return new Color(128, 128, 128); } }

        /// <summary>Gets the color Green (Red: 0x00, Green: 0xFF, Blue: 0x00).</summary>
        [Published]
        public static Color Green { get { return new Color(0, 255, 0); } }

        /// <summary>Gets the color GreenYellow (Red: 0xAD, Green: 0xFF, Blue: 0x2F).</summary>
        [Published]
        public static Color GreenYellow { get { return new Color(173, 255, 47); } }

        /// <summary>Gets the color Honeydew (Red: 0xF0, Green: 0xFF, Blue: 0xF0).</summary>
        [Published]
        public static Color Honeydew { get { return new Color(240, 255, 240); } }

        /// <summary>Gets the color HotPink (Red: 0xFF, Green: 0x69, Blue: 0xB4).</summary>
        [Published]
        public static Color HotPink { get { return new Color(255, 105, 180); } }

        /// <summary>Gets the color IndianRed (Red: 0xCD, Green: 0x5C, Blue: 0x5C).</summary>
        [Published]
        public static Color IndianRed { get { return new Color(205, 92, 92); } }

        /// <summary>Gets the color Indigo (Red: 0x4B, Green: 0x00, Blue: 0x82).</summary>
        [Published]
        public static Color Indigo { get { return new Color(75, 0, 130); } }

        /// <summary>Gets the color Ivory (Red: 0xFF, Green: 0xFF, Blue: 0xF0).</summary>
        [Published]
        public static Color Ivory { get { return new Color(255, 255, 240); } }

        /// <summary>Gets the color Khaki (Red: 0xF0, Green: 0xE6, Blue: 0x8C).</summary>
        [Published]
        public static Color Khaki { get { return new Color(240, 230, 140); } }

        /// <summary>Gets the color Lavender (Red: 0xE6, Green: 0xE6, Blue: 0xFA).</summary>
        [Published]
        public static Color Lavender { get { return new Color(230, 230, 250); } }

        /// <summary>Gets the color LavenderBlush (Red: 0xFF, Green: 0xF0, Blue: 0xF5).</summary>
        [Published]
        public static Color LavenderBlush { get { return new Color(255, 240, 245); } }

        /// <summary>Gets the color LawnGreen (Red: 0x7C, Green: 0xFC, Blue: 0x00).</summary>
        [Published]
        public static Color LawnGreen { get { return new Color(124, 252, 0); } }

        /// <summary>Gets the color LemonChiffon (Red: 0xFF, Green: 0xFA, Blue: 0xCD).</summary>
        [Published]
        public static Color LemonChiffon { get { return new Color(255, 250, 205); } }

        /// <summary>Gets the color LightBlue (Red: 0xAD, Green: 0xD8, Blue: 0xE6).</summary>
        [Published]
        public static Color LightBlue { get { return new Color(173, 216, 230); } }

        /// <summary>Gets the color LightCoral (Red: 0xF0, Green: 0x80, Blue: 0x80).</summary>
        [Published]
        public static Color LightCoral { get { return new Color(240, 128, 128); } }

        /// <summary>Gets the color LightCyan (Red: 0xE0, Green: 0xFF, Blue: 0xFF).</summary>
        [Published]
        public static Color LightCyan { get { return new Color(224, 255, 255); } }

        /// <summary>Gets the color LightGoldenrodYellow (Red: 0xFA, Green: 0xFA, Blue: 0xD2).</summary>
        [Published]
        public static Color LightGoldenrodYellow { get { return new Color(250, 250, 210); } }

        /// <summary>Gets the color LightGray (Red: 0xD3, Green: 0xD3, Blue: 0xD3).</summary>
        [Published]
        public static Color LightGray { get { return new Color(211, 211, 211); } }

        /// <summary>Gets the color LightGreen (Red: 0x90, Green: 0xEE, Blue: 0x90).</summary>
        [Published]
        public static Color LightGreen { get { return new Color(144, 238, 144); } }

        /// <summary>Gets the color LightPink (Red: 0xFF, Green: 0xB6, Blue: 0xC1).</summary>
        [Published]
        public static Color LightPink { get { return new Color(255, 182, 193); } }

        /// <summary>Gets the color LightSalmon (Red: 0xFF, Green: 0xA0, Blue: 0x7A).</summary>
        [Published]
        public static Color LightSalmon { get { return new Color(255, 160, 122); } }

        /// <summary>Gets the color LightSeaGreen (Red: 0x20, Green: 0xB2, Blue: 0xAA).</summary>
        [Published]
        public static Color LightSeaGreen { get { return new Color(32, 178, 170); } }

        /// <summary>Gets the color LightSkyBlue (Red: 0x87, Green: 0xCE, Blue: 0xFA).</summary>
        [Published]
        public static Color LightSkyBlue { get { return new Color(135, 206, 250); } }

        /// <summary>Gets the color LightSlateGray (Red: 0x77, Green: 0x88, Blue: 0x99).</summary>
        [Published]
        public static Color LightSlateGray { get { return new Color(119, 136, 153); } }

        /// <summary>Gets the color LightSteelBlue (Red: 0xB0, Green: 0xC4, Blue: 0xDE).</summary>
        [Published]
        public static Color LightSteelBlue { get { return new Color(176, 196, 222); } }

        /// <summary>Gets the color LightYellow (Red: 0xFF, Green: 0xFF, Blue: 0xE0).</summary>
        [Published]
        public static Color LightYellow { get { return new Color(255, 255, 224); } }

        /// <summary>Gets the color Lime (Red: 0x00, Green: 0xFF, Blue: 0x00).</summary>
        [Published]
        public static Color Lime { get { return new Color(0, 255, 0); } }

        /// <summary>Gets the color LimeGreen (Red: 0x32, Green: 0xCD, Blue: 0x32).</summary>
        [Published]
        public static Color LimeGreen { get { return new Color(50, 205, 50); } }

        /// <summary>Gets the color Linen (Red: 0xFA, Green: 0xF0, Blue: 0xE6).</summary>
        [Published]
        public static Color Linen { get { return new Color(250, 240, 230); } }

        /// <summary>Gets the color Magenta (Red: 0xFF, Green: 0x00, Blue: 0xFF).</summary>
        [Published]
        public static Color Magenta { get { return new Color(255, 0, 255); } }

        /// <summary>Gets the color Maroon (Red: 0x80, Green: 0x00, Blue: 0x00).</summary>
        [Published]
        public static Color Maroon { get { return new Color(128, 0, 0); } }

        /// <summary>Gets the color MediumAquamarine (Red: 0x66, Green: 0xCD, Blue: 0xAA).</summary>
        [Published]
        public static Color MediumAquamarine { get { return new Color(102, 205, 170); } }

        /// <summary>Gets the color MediumBlue (Red: 0x00, Green: 0x00, Blue: 0xCD).</summary>
        [Published]
        public static Color MediumBlue { get { return new Color(0, 0, 205); } }

        /// <summary>Gets the color MediumOrchid (Red: 0xBA, Green: 0x55, Blue: 0xD3).</summary>
        [Published]
        public static Color MediumOrchid { get { return new Color(186, 85, 211); } }

        /// <summary>Gets the color MediumPurple (Red: 0x93, Green: 0x70, Blue: 0xDB).</summary>
        [Published]
        public static Color MediumPurple { get { return new Color(147, 112, 219); } }

        /// <summary>Gets the color MediumSeaGreen (Red: 0x3C, Green: 0xB3, Blue: 0x71).</summary>
        [Published]
        public static Color MediumSeaGreen { get { return new Color(60, 179, 113); } }

        /// <summary>Gets the color MediumSlateBlue (Red: 0x7B, Green: 0x68, Blue: 0xEE).</summary>
        [Published]
        public static Color MediumSlateBlue { get { return new Color(123, 104, 238); } }

        /// <summary>Gets the color MediumSpringGreen (Red: 0x00, Green: 0xFA, Blue: 0x9A).</summary>
        [Published]
        public static Color MediumSpringGreen { get { return new Color(0, 250, 154); } }

        /// <summary>Gets the color MediumTurquoise (Red: 0x48, Green: 0xD1, Blue: 0xCC).</summary>
        [Published]
        public static Color MediumTurquoise { get { return new Color(72, 209, 204); } }

        /// <summary>Gets the color MediumVioletRed (Red: 0xC7, Green: 0x15, Blue: 0x85).</summary>
        [Published]
        public static Color MediumVioletRed { get { return new Color(199, 21, 133); } }

        /// <summary>Gets the color MidnightBlue (Red: 0x19, Green: 0x19, Blue: 0x70).</summary>
        [Published]
        public static Color MidnightBlue { get { return new Color(25, 25, 112); } }

        /// <summary>Gets the color MintCream (Red: 0xF5, Green: 0xFF, Blue: 0xFA).</summary>
        [Published]
        public static Color MintCream { get { return new Color(245, 255, 250); } }

        /// <summary>Gets the color MistyRose (Red: 0xFF, Green: 0xE4, Blue: 0xE1).</summary>
        [Published]
        public static Color MistyRose { get { return new Color(255, 228, 225); } }

        /// <summary>Gets the color Moccasin (Red: 0xFF, Green: 0xE4, Blue: 0xB5).</summary>
        [Published]
        public static Color Moccasin { get { return new Color(255, 228, 181); } }

        /// <summary>Gets the color NavajoWhite (Red: 0xFF, Green: 0xDE, Blue: 0xAD).</summary>
        [Published]
        public static Color NavajoWhite { get { return new Color(255, 222, 173); } }

        /// <summary>Gets the color Navy (Red: 0x00, Green: 0x00, Blue: 0x80).</summary>
        [Published]
        public static Color Navy { get { return new Color(0, 0, 128); } }

        /// <summary>Gets the color OldLace (Red: 0xFD, Green: 0xF5, Blue: 0xE6).</summary>
        [Published]
        public static Color OldLace { get { return new Color(253, 245, 230); } }

        /// <summary>Gets the color Olive (Red: 0x80, Green: 0x80, Blue: 0x00).</summary>
        [Published]
        public static Color Olive { get { return new Color(128, 128, 0); } }

        /// <summary>Gets the color OliveDrab (Red: 0x6B, Green: 0x8E, Blue: 0x23).</summary>
        [Published]
        public static Color OliveDrab { get { return new Color(107, 142, 35); } }

        /// <summary>Gets the color Orange (Red: 0xFF, Green: 0xA5, Blue: 0x00).</summary>
        [Published]
        public static Color Orange { get { return new Color(255, 165, 0); } }

        /// <summary>Gets the color OrangeRed (Red: 0xFF, Green: 0x45, Blue: 0x00).</summary>
        [Published]
        public static Color OrangeRed { get { return new Color(255, 69, 0); } }

        /// <summary>Gets the color Orchid (Red: 0xDA, Green: 0x70, Blue: 0xD6).</summary>
        [Published]
        public static Color Orchid { get { return new Color(218, 112, 214); } }

        /// <summary>Gets the color PaleGoldenrod (Red: 0xEE, Green: 0xE8, Blue: 0xAA).</summary>
        [Published]
        public static Color PaleGoldenrod { get { return new Color(238, 232, 170); } }

        /// <summary>Gets the color PaleGreen (Red: 0x98, Green: 0xFB, Blue: 0x98).</summary>
        [Published]
        public static Color PaleGreen { get { return new Color(152, 251, 152); } }

        /// <summary>Gets the color PaleTurquoise (Red: 0xAF, Green: 0xEE, Blue: 0xEE).</summary>
        [Published]
        public static Color PaleTurquoise { get { return new Color(175, 238, 238); } }

        /// <summary>Gets the color PaleVioletRed (Red: 0xDB, Green: 0x70, Blue: 0x93).</summary>
        [Published]
        public static Color PaleVioletRed { get { return new Color(219, 112, 147); } }

        /// <summary>Gets the color PapayaWhip (Red: 0xFF, Green: 0xEF, Blue: 0xD5).</summary>
        [Published]
        public static Color PapayaWhip { get { return new Color(255, 239, 213); } }

        /// <summary>Gets the color PeachPuff (Red: 0xFF, Green: 0xDA, Blue: 0xB9).</summary>
        [Published]
        public static Color PeachPuff { get { return new Color(255, 218, 185); } }

        /// <summary>Gets the color Peru (Red: 0xCD, Green: 0x85, Blue: 0x3F).</summary>
        [Published]
        public static Color Peru { get { return new Color(205, 133, 63); } }

        /// <summary>Gets the color Pink (Red: 0xFF, Green: 0xC0, Blue: 0xCB).</summary>
        [Published]
        public static Color Pink { get { return new Color(255, 192, 203); } }

        /// <summary>Gets the color Plum (Red: 0xDD, Green: 0xA0, Blue: 0xDD).</summary>
        [Published]
        public static Color Plum { get { return new Color(221, 160, 221); } }

        /// <summary>Gets the color PowderBlue (Red: 0xB0, Green: 0xE0, Blue: 0xE6).</summary>
        [Published]
        public static Color PowderBlue { get { return new Color(176, 224, 230); } }

        /// <summary>Gets the color Purple (Red: 0x80, Green: 0x00, Blue: 0x80).</summary>
        [Published]
        public static Color Purple { get { return new Color(128, 0, 128); } }

        /// <summary>Gets the color Red (Red: 0xFF, Green: 0x00, Blue: 0x00).</summary>
        [Published]
        public static Color Red { get { return new Color(255, 0, 0); } }

        /// <summary>Gets the color RosyBrown (Red: 0xBC, Green: 0x8F, Blue: 0x8F).</summary>
        [Published]
        public static Color RosyBrown { get { return new Color(188, 143, 143); } }

        /// <summary>Gets the color RoyalBlue (Red: 0x41, Green: 0x69, Blue: 0xE1).</summary>
        [Published]
        public static Color RoyalBlue { get { return new Color(65, 105, 225); } }

        /// <summary>Gets the color SaddleBrown (Red: 0x8B, Green: 0x45, Blue: 0x13).</summary>
        [Published]
        public static Color SaddleBrown { get { return new Color(139, 69, 19); } }

        /// <summary>Gets the color Salmon (Red: 0xFA, Green: 0x80, Blue: 0x72).</summary>
        [Published]
        public static Color Salmon { get { return new Color(250, 128, 114); } }

        /// <summary>Gets the color SandyBrown (Red: 0xF4, Green: 0xA4, Blue: 0x60).</summary>
        [Published]
        public static Color SandyBrown { get { return new Color(244, 164, 96); } }

        /// <summary>Gets the color SeaGreen (Red: 0x2E, Green: 0x8B, Blue: 0x57).</summary>
        [Published]
        public static Color SeaGreen { get { return new Color(46, 139, 87); } }

        /// <summary>Gets the color SeaShell (Red: 0xFF, Green: 0xF5, Blue: 0xEE).</summary>
        [Published]
        public static Color SeaShell { get { return new Color(255, 245, 238); } }

        /// <summary>Gets the color Sienna (Red: 0xA0, Green: 0x52, Blue: 0x2D).</summary>
        [Published]
        public static Color Sienna { get { return new Color(160, 82, 45); } }

        /// <summary>Gets the color Silver (Red: 0xC0, Green: 0xC0, Blue: 0xC0).</summary>
        [Published]
        public static Color Silver { get { return new Color(192, 192, 192); } }

        /// <summary>Gets the color SkyBlue (Red: 0x87, Green: 0xCE, Blue: 0xEB).</summary>
        [Published]
        public static Color SkyBlue { get { return new Color(135, 206, 235); } }

        /// <summary>Gets the color SlateBlue (Red: 0x6A, Green: 0x5A, Blue: 0xCD).</summary>
        [Published]
        public static Color SlateBlue { get { return new Color(106, 90, 205); } }

        /// <summary>Gets the color SlateGray (Red: 0x70, Green: 0x80, Blue: 0x90).</summary>
        [Published]
        public static Color SlateGray { get { return new Color(112, 128, 144); } }

        /// <summary>Gets the color Snow (Red: 0xFF, Green: 0xFA, Blue: 0xFA).</summary>
        [Published]
        public static Color Snow { get { return new Color(255, 250, 250); } }

        /// <summary>Gets the color SpringGreen (Red: 0x00, Green: 0xFF, Blue: 0x7F).</summary>
        [Published]
        public static Color SpringGreen { get { return new Color(0, 255, 127); } }

        /// <summary>Gets the color SteelBlue (Red: 0x46, Green: 0x82, Blue: 0xB4).</summary>
        [Published]
        public static Color SteelBlue { get { return new Color(70, 130, 180); } }

        /// <summary>Gets the color Tan (Red: 0xD2, Green: 0xB4, Blue: 0x8C).</summary>
        [Published]
        public static Color Tan { get { return new Color(210, 180, 140); } }

        /// <summary>Gets the color Teal (Red: 0x00, Green: 0x80, Blue: 0x80).</summary>
        [Published]
        public static Color Teal { get { return new Color(0, 128, 128); } }

        /// <summary>Gets the color Thistle (Red: 0xD8, Green: 0xBF, Blue: 0xD8).</summary>
        [Published]
        public static Color Thistle { get { return new Color(216, 191, 216); } }

        /// <summary>Gets the color Tomato (Red: 0xFF, Green: 0x63, Blue: 0x47).</summary>
        [Published]
        public static Color Tomato { get { return new Color(255, 99, 71); } }
        /// <summary>Gets the color Transparent (Alpha: 0x00, Red: 0xFF, Green: 0xFF, Blue: 0xFF).</summary>
        [Published]
        public static Color Transparent { get { return new Color(255, 255, 255, 0); } }

        /// <summary>Gets the color Turquoise (Red: 0x40, Green: 0xE0, Blue: 0xD0).</summary>
        [Published]
        public static Color Turquoise { get { return new Color(64, 224, 208); } }

        /// <summary>Gets the color Violet (Red: 0xEE, Green: 0x82, Blue: 0xEE).</summary>
        [Published]
        public static Color Violet { get { return new Color(238, 130, 238); } }

        /// <summary>Gets the color Wheat (Red: 0xF5, Green: 0xDE, Blue: 0xB3).</summary>
        [Published]
        public static Color Wheat { get { return new Color(245, 222, 179); } }

        /// <summary>Gets the color WhiteSmoke (Red: 0xF5, Green: 0xF5, Blue: 0xF5).</summary>
        [Published]
        public static Color WhiteSmoke { get { return new Color(245, 245, 245); } }

        /// <summary>Gets the color Yellow (Red: 0xFF, Green: 0xFF, Blue: 0x00).</summary>
        [Published]
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        /// <summary>Gets the color YellowGreen (Red: 0x9A, Green: 0xCD, Blue: 0x32).</summary>
        [Published]
        public static Color YellowGreen { get { return new Color(154, 205, 50); } }
		#endregion
    }

    /// <summary>
    /// Provides pre-defined palettes for generating values in specific ranges.
    /// </summary>
    public class RangePalette
    {
        /// <summary>
        /// A rainbow palette, from blue, cyan, green, yellow, to red.
        /// </summary>
        public static IEnumerable<Color> Rainbow {
            // Each read builds a new array, so a caller that casts the result back to an array and
            // changes it cannot alter what later callers get.
            get {
                // The order runs from blue to red. Callers mapping a low-to-high value range onto
                // this sequence rely on that order, so don't reorder or insert colors without
                // checking them.
                return new[] {
                    Palette.Blue,
                    Palette.Cyan,
                    Palette.Green,
                    Palette.Yellow,
                    Palette.Red
                };
            }
        }
    }

    /// <summary>
    /// Steps through hue, saturation and value like an odometer to hand out a run of distinct
    /// colors. Hue changes fastest, saturation moves only when hue wraps, and value moves only when
    /// saturation wraps. Each instance keeps its own position, so two wheels built from the same
    /// range give the same sequence.
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public class ColorWheel
    {
        /// <summary>
        /// Hue steps by 0.27 within 0.04..0.8. Saturation runs 0.1..0.4 and value 0.7..0.9, both in
        /// steps of 0.1, which keeps the colors light and muted. From the start at hue 0.04, the
        /// hue goes 0.31, then 0.58, then 0.85. That is past 0.8, so it wraps to 0.04 + 0.05 =
        /// 0.09, and saturation moves from 0.1 to 0.2.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public static ColorRange Pastel
        {
            // The getter returns a new struct on every read, so changing the fields of a returned
            // range cannot affect this preset.
            get
            { return new ColorRange(0.27f, .04f, .8f, .1f, .1f, .4f, .1f, .7f, .9f); }
        }

        /// <summary>
        /// Same hue and value stepping as Pastel, but saturation is held in the narrower, higher
        /// band 0.3..0.5, so the colors are more saturated.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public static ColorRange HardPastel
        {
            // The getter returns a new copy on every read.
            get
            { return new ColorRange(0.27f, .04f, .8f, .1f, .3f, .5f, .1f, .7f, .9f); }
        }

        /// <summary>
        /// Hue covers the full 0..1 range in steps of 0.27. Saturation and value both run 0.7..1.0
        /// in steps of 0.1, so the colors stay vivid.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public static ColorRange BrightPastel
        {
            // The getter returns a new copy on every read.
            get
            { return new ColorRange(0.27f, .0f, 1.0f, .1f, .7f, 1.0f, .1f, .7f, 1.0f); }
        }

        /// <summary>
        /// This is the default range for the parameterless constructor. MinS and MaxS are both 1.0,
        /// and CircularInc treats an empty range as an immediate wrap. So every hue wrap goes
        /// straight on to step value, and saturation stays at 1.0.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public static ColorRange Bright
        {
            // Hue steps by 0.17 over 0..1: 0, 0.17, 0.34, 0.51, 0.68, 0.85, then 1.02, which wraps
            // to 0.02. That gives six hues per round, and each round starts slightly offset
            // because the excess carries over.
            get
            { return new ColorRange(0.17f, .0f, 1.0f, .0f, 1.0f, 1.0f, .1f, .9f, 1.0f); }
        }

        /// <summary>
        /// Holds the stepping rules for one wheel. For each of hue, saturation and value there is
        /// an increment, a lower bound and an upper bound. A component whose min is not below its
        /// max, or whose increment is zero, never changes. Its neighbor is then advanced on every
        /// wrap of the faster component.
        /// </summary>
        public struct ColorRange
        {
            /// <summary>
            /// Hue step and bounds. Hue changes on every call to Next.
            /// </summary>
            public float IncH, MinH, MaxH;
            /// <summary>
            /// Saturation step and bounds. Saturation changes only when hue wraps.
            /// </summary>
            public float IncS, MinS, MaxS;
            /// <summary>
            /// Value step and bounds. Value changes only when saturation wraps. When value itself
            /// wraps, nothing further happens, so the whole sequence starts another cycle.
            /// </summary>
            public float IncV, MinV, MaxV;

            /// <summary>
            /// Arguments come in triples of increment, min, max for hue, then saturation, then
            /// value. The preset properties depend on this order.
            /// </summary>
            public ColorRange(float incH, float minH, float maxH,
                              float incS, float minS, float maxS,
                              float incV, float minV, float maxV)
            {
                IncH = incH;
                MinH = minH;
                MaxH = maxH;
                IncS = incS;
                MinS = minS;
                MaxS = maxS;
                IncV = incV;
                MinV = minV;
                MaxV = maxV;
            }
        }

        private ColorRange _range;

        /// <summary>
        /// Uses the Bright preset.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public ColorWheel()
        {
            // _range must be set before Reset, because Reset reads the minimums from it.
            _range = Bright;
            Reset();
        }

        /// <summary>
        /// ColorRange is a struct, so the wheel keeps its own copy and later changes to the
        /// caller's variable have no effect on it.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public ColorWheel(ColorRange range)
        {
            // The range must be assigned before Reset reads it.
            _range = range;
            Reset();
        }

        private HSVColor _color;

        /// <summary>
        /// Returns the current color and then advances. The first call after construction or Reset
        /// gives the color at the three minimums.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public Color Next()
        {
            // The conversion happens before stepping, so the starting color is never skipped.
            var rgb = _color.ToRGBA();
            // _color is a field passed by ref, so the wheel's state is updated in place.
            NextByRange(ref _color, _range);
            return rgb;
        }

        /// <summary>
        /// Returns the wheel to the color at the minimum hue, saturation and value of its range.
        /// The next call to Next repeats the sequence from the start.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
		public void Reset()
		{
            // The start point is the three minimums, not a stored copy of the first color, so it
            // always follows the current _range.
            _color = new HSVColor(_range.MinH, _range.MinS, _range.MinV);
		}

        /// <summary>circular increment</summary>
        /// <returns>true if overflowed</returns>
        private static bool CircularInc(float min, float max, float inc,
                                        ref float ret)
        {
            // An empty or reversed range, or a zero step, counts as an immediate wrap and leaves
            // ret unchanged. This lets a fixed component pass every carry straight on to the next
            // one instead of stopping the cascade.
            if (min >= max || inc == 0)
            {
                return true;
            }
            // Values equal to max are kept. Only values strictly above max wrap.
            ret += inc;
            if (ret > max)
            {
                // The amount past max is carried into the new value instead of snapping to min.
                // For example, with min 0, max 1 and a result of 1.02, the new value is 0.02. This
                // offsets each round a little, so later rounds do not repeat earlier colors
                // exactly. A step larger than the whole range can still leave the value outside
                // min..max after the wrap.
                ret = min + (ret - max);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Advances hsv by one step of the odometer. Hue moves every time, saturation moves only on
        /// a hue wrap, and value moves only on a saturation wrap.
        /// </summary>
        private static void NextByRange(ref HSVColor hsv, ColorRange range)
        {
            // The components are copied into locals because they are passed by ref to CircularInc,
            // and then written back together at the end.
            var h = hsv.Hue;
            var s = hsv.Sat;
            var v = hsv.Value;
            if (CircularInc(range.MinH, range.MaxH, range.IncH, ref h))
            {
                if (CircularInc(range.MinS, range.MaxS, range.IncS, ref s))
                {
                    // A wrap of value is ignored: there is no further component, so the sequence
                    // simply continues from the wrapped value.
                    CircularInc(range.MinV, range.MaxV, range.IncV, ref v);
                }
            }
            // All three components are written back, including any that did not change, so hsv
            // always holds a consistent set of values.
            hsv.Hue = h; hsv.Sat = s; hsv.Value = v;
        }
    }
}
