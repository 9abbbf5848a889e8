using Melmedex.Utilities.Sdk;
using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies key codes and modifiers. Re-implements System.Windows.Forms.Keys .NET class.
    /// </summary>
    [Flags]
    [Published]
    public enum Keys
    {
        /// <summary>
        /// The bitmask to extract modifiers from a key value.
        /// </summary>
        Modifiers = -65536,
        /// <summary>
        /// No key pressed.
        /// </summary>
        [Published]
        None = 0,
        /// <summary>
        /// The CANCEL key.
        /// </summary>
        [Published]
        Cancel = 3,
        /// <summary>
        /// The BACKSPACE key.
        /// </summary>
        [Published]
        Back = 8,
        /// <summary>
        /// The TAB key.
        /// </summary>
        [Published]
        Tab = 9,
        /// <summary>
        /// The CLEAR key.
        /// </summary>
        [Published]
        Clear = 12,
        /// <summary>
        /// The ENTER key.
        /// </summary>
        [Published]
        Enter = 13,
        /// <summary>
        /// The RETURN key.
        /// </summary>
        [Published]
        Return = 13,
        /// <summary>
        /// The SHIFT key.
        /// </summary>
        [Published]
        ShiftKey = 16,
        /// <summary>
        /// The left SHIFT key.
        /// </summary>
        [Published]
        LShiftKey = 160,
        /// <summary>
        /// The right SHIFT key.
        /// </summary>
        [Published]
        RShiftKey = 161,
        /// <summary>
        /// The CTRL key.
        /// </summary>
        [Published]
        ControlKey = 17,
        /// <summary>
        /// The left CTRL key.
        /// </summary>
        [Published]
        LControlKey = 162,
        /// <summary>
        /// The right CTRL key.
        /// </summary>
        [Published]
        RControlKey = 163,
        /// <summary>
        /// The ALT key.
        /// </summary>
        [Published]
        AltKey = 18,
        /// <summary>
        /// The ALT key, under its Windows name.
        /// </summary>
        [Published]
        Menu = AltKey,
        /// <summary>
        /// The PAUSE key.
        /// </summary>
        [Published]
        Pause = 19,
        /// <summary>
        /// The CAPS LOCK key.
        /// </summary>
        [Published]
        CapsLock = 20,
        /// <summary>
        /// The CAPS LOCK key.
        /// </summary>
        [Published]
        Capital = 20,
        /// <summary>
        /// The ESC key.
        /// </summary>
        [Published]
        Escape = 27,
        /// <summary>
        /// The SPACEBAR key.
        /// </summary>
        [Published]
        Space = 32,
        /// <summary>
        /// The PAGE UP key.
        /// </summary>
        [Published]
        Prior = 33,
        /// <summary>
        /// The PAGE UP key.
        /// </summary>
        [Published]
        PageUp = 33,
        /// <summary>
        /// The PAGE DOWN key.
        /// </summary>
        [Published]
        Next = 34,
        /// <summary>
        /// The PAGE DOWN key.
        /// </summary>
        [Published]
        PageDown = 34,
        /// <summary>
        /// The END key.
        /// </summary>
        [Published]
        End = 35,
        /// <summary>
        /// The HOME key.
        /// </summary>
        [Published]
        Home = 36,
        /// <summary>
        /// The LEFT ARROW key.
        /// </summary>
        [Published]
        Left = 37,
        /// <summary>
        /// The UP ARROW key.
        /// </summary>
        [Published]
        Up = 38,
        /// <summary>
        /// The RIGHT ARROW key.
        /// </summary>
        [Published]
        Right = 39,
        /// <summary>
        /// The DOWN ARROW key.
        /// </summary>
        [Published]
        Down = 40,
        /// <summary>
        /// The PRINT SCREEN key.
        /// </summary>
        [Published]
        PrintScreen = 44,
        /// <summary>
        /// The PRINT SCREEN key.
        /// </summary>
        [Published]
        Snapshot = 44,
        /// <summary>
        /// The INS key.
        /// </summary>
        [Published]
        Insert = 45,
        /// <summary>
        /// The DEL key.
        /// </summary>
        [Published]
        Delete = 46,
        /// <summary>
        /// The HELP key.
        /// </summary>
        [Published]
        Help = 47,
        /// <summary>
        /// The 0 key.
        /// </summary>
        [Published]
        D0 = 48,
        /// <summary>
        /// The 1 key.
        /// </summary>
        [Published]
        D1 = 49,
        /// <summary>
        /// The 2 key.
        /// </summary>
        [Published]
        D2 = 50,
        /// <summary>
        /// The 3 key.
        /// </summary>
        [Published]
        D3 = 51,
        /// <summary>
        /// The 4 key.
        /// </summary>
        [Published]
        D4 = 52,
        /// <summary>
        /// The 5 key.
        /// </summary>
        [Published]
        D5 = 53,
        /// <summary>
        /// The 6 key.
        /// </summary>
        [Published]
        D6 = 54,
        /// <summary>
        /// The 7 key.
        /// </summary>
        [Published]
        D7 = 55,
        /// <summary>
        /// The 8 key.
        /// </summary>
        [Published]
        D8 = 56,
        /// <summary>
        /// The 9 key.
        /// </summary>
        [Published]
        D9 = 57,
        /// <summary>
        /// The A key.
        /// </summary>
        [Published]
        A = 65,
        /// <summary>
        /// The B key.
        /// </summary>
        [Published]
        B = 66,
        /// <summary>
        /// The C key.
        /// </summary>
        [Published]
        C = 67,
        /// <summary>
        /// The D key.
        /// </summary>
        [Published]
        D = 68,
        /// <summary>
        /// The E key.
        /// </summary>
        [Published]
        E = 69,
        /// <summary>
        /// The F key.
        /// </summary>
        [Published]
        F = 70,
        /// <summary>
        /// The G key.
        /// </summary>
        [Published]
        G = 71,
        /// <summary>
        /// The H key.
        /// </summary>
        [Published]
        H = 72,
        /// <summary>
        /// The I key.
        /// </summary>
        [Published]
        I = 73,
        /// <summary>
        /// The J key.
        /// </summary>
        [Published]
        J = 74,
        /// <summary>
        /// The K key.
        /// </summary>
        [Published]
        K = 75,
        /// <summary>
        /// The L key.
        /// </summary>
        [Published]
        L = 76,
        /// <summary>
        /// The M key.
        /// </summary>
        [Published]
        M = 77,
        /// <summary>
        /// The N key.
        /// </summary>
        [Published]
        N = 78,
        /// <summary>
        /// The O key.
        /// </summary>
        [Published]
        O = 79,
        /// <summary>
        /// The P key.
        /// </summary>
        [Published]
        P = 80,
        /// <summary>
        /// The Q key.
        /// </summary>
        [Published]
        Q = 81,
        /// <summary>
        /// The R key.
        /// </summary>
        [Published]
        R = 82,
        /// <summary>
        /// The S key.
        /// </summary>
        [Published]
        S = 83,
        /// <summary>
        /// The T key.
        /// </summary>
        [Published]
        T = 84,
        /// <summary>
        /// The U key.
        /// </summary>
        [Published]
        U = 85,
        /// <summary>
        /// The V key.
        /// </summary>
        [Published]
        V = 86,
        /// <summary>
        /// The W key.
        /// </summary>
        [Published]
        W = 87,
        /// <summary>
        /// The X key.
        /// </summary>
        [Published]
        X = 88,
        /// <summary>
        /// The Y key.
        /// </summary>
        [Published]
        Y = 89,
        /// <summary>
        /// The Z key.
        /// </summary>
        [Published]
        Z = 90,
        /// <summary>
        /// The left Windows logo key (Microsoft Natural Keyboard).
        /// </summary>
        [Published]
        MetaKey = 91,
        /// <summary>
        /// The left Windows logo key, under its Windows name.
        /// </summary>
        [Published]
        LWin = MetaKey,
        /// <summary>
        /// The application menu key, the one after the Windows logo key. Value 92 is not declared
        /// here, so the right Windows logo key has no named member. Unlike its neighbours this
        /// member carries no Published attribute.
        /// </summary>
        Apps = 93,
        /// <summary>
        /// The 0 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad0 = 96,
        /// <summary>
        /// The 1 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad1 = 97,
        /// <summary>
        /// The 2 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad2 = 98,
        /// <summary>
        /// The 3 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad3 = 99,
        /// <summary>
        /// The 4 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad4 = 100,
        /// <summary>
        /// The 5 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad5 = 101,
        /// <summary>
        /// The 6 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad6 = 102,
        /// <summary>
        /// The 7 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad7 = 103,
        /// <summary>
        /// The 8 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad8 = 104,
        /// <summary>
        /// The 9 key on the numeric keypad.
        /// </summary>
        [Published]
        NumPad9 = 105,
        /// <summary>
        /// The multiply key.
        /// </summary>
        [Published]
        Multiply = 106,
        /// <summary>
        /// The add key.
        /// </summary>
        [Published]
        Add = 107,
        /// <summary>
        /// The subtract key.
        /// </summary>
        [Published]
        Subtract = 109,
        /// <summary>
        /// The decimal key.
        /// </summary>
        [Published]
        Decimal = 110,
        /// <summary>
        /// The divide key.
        /// </summary>
        [Published]
        Divide = 111,
        /// <summary>
        /// The F1 key.
        /// </summary>
        [Published]
        F1 = 112,
        /// <summary>
        /// The F2 key.
        /// </summary>
        [Published]
        F2 = 113,
        /// <summary>
        /// The F3 key.
        /// </summary>
        [Published]
        F3 = 114,
        /// <summary>
        /// The F4 key.
        /// </summary>
        [Published]
        F4 = 115,
        /// <summary>
        /// The F5 key.
        /// </summary>
        [Published]
        F5 = 116,
        /// <summary>
        /// The F6 key.
        /// </summary>
        [Published]
        F6 = 117,
        /// <summary>
        /// The F7 key.
        /// </summary>
        [Published]
        F7 = 118,
        /// <summary>
        /// The F8 key.
        /// </summary>
        [Published]
        F8 = 119,
        /// <summary>
        /// The F9 key.
        /// </summary>
        [Published]
        F9 = 120,
        /// <summary>
        /// The F10 key.
        /// </summary>
        [Published]
        F10 = 121,
        /// <summary>
        /// The F11 key.
        /// </summary>
        [Published]
        F11 = 122,
        /// <summary>
        /// The F12 key.
        /// </summary>
        [Published]
        F12 = 123,
        /// <summary>
        /// The F13 key.
        /// </summary>
        [Published]
        F13 = 124,
        /// <summary>
        /// The F14 key.
        /// </summary>
        [Published]
        F14 = 125,
        /// <summary>
        /// The F15 key.
        /// </summary>
        [Published]
        F15 = 126,
        /// <summary>
        /// The F16 key.
        /// </summary>
        [Published]
        F16 = 127,
        /// <summary>
        /// The F17 key.
        /// </summary>
        [Published]
        F17 = 128,
        /// <summary>
        /// The F18 key.
        /// </summary>
        [Published]
        F18 = 129,
        /// <summary>
        /// The F19 key.
        /// </summary>
        [Published]
        F19 = 130,
        /// <summary>
        /// The F20 key.
        /// </summary>
        [Published]
        F20 = 131,
        /// <summary>
        /// The F21 key.
        /// </summary>
        [Published]
        F21 = 132,
        /// <summary>
        /// The F22 key.
        /// </summary>
        [Published]
        F22 = 133,
        /// <summary>
        /// The F23 key.
        /// </summary>
        [Published]
        F23 = 134,
        /// <summary>
        /// The F24 key.
        /// </summary>
        [Published]
        F24 = 135,
        /// <summary>
        /// The NUM LOCK key.
        /// </summary>
        [Published]
        NumLock = 144,
        /// <summary>
        /// The SCROLL LOCK key.
        /// </summary>
        [Published]
        Scroll = 145,
        /// <summary>
        /// Browser navigation keys. These members carry no Published attribute, unlike the keys
        /// around them.
        /// </summary>
        BrowserBack = 166,
        /// <summary>
        /// Sits directly after BrowserBack; the browser keys run consecutively from 166 to 172.
        /// </summary>
        BrowserForward = 167,
        /// <summary>
        /// Refresh key of the browser block.
        /// </summary>
        BrowserRefresh = 168,
        /// <summary>
        /// Stop key of the browser block.
        /// </summary>
        BrowserStop = 169,
        /// <summary>
        /// Search key of the browser block.
        /// </summary>
        BrowserSearch = 170,
        /// <summary>
        /// Favorites key of the browser block.
        /// </summary>
        BrowserFavorites = 171,
        /// <summary>
        /// Last key of the browser block, 172.
        /// </summary>
        BrowserHome = 172,
        /// <summary>
        /// Volume keys, 173 to 175, carry no Published attribute. They come right after the browser
        /// keys, so the two blocks have no gap between them.
        /// </summary>
        VolumeMute = 173,
        /// <summary>
        /// Lowers the volume.
        /// </summary>
        VolumeDown = 174,
        /// <summary>
        /// Raises the volume.
        /// </summary>
        VolumeUp = 175,
        /// <summary>
        /// Media transport keys, 176 to 179, carry no Published attribute either.
        /// </summary>
        MediaNextTrack = 176,
        /// <summary>
        /// Previous track, one above the next-track key.
        /// </summary>
        MediaPreviousTrack = 177,
        /// <summary>
        /// Stop in the media block.
        /// </summary>
        MediaStop = 178,
        /// <summary>
        /// A single key toggles play and pause; there are no separate Play or Pause members in this
        /// block.
        /// </summary>
        MediaPlayPause = 179,
        /// <summary>
        /// Launch keys, 180 to 183. The run ends at 183, and the next declared value is Oem1 at
        /// 186.
        /// </summary>
        LaunchMail = 180,
        /// <summary>
        /// Media select key.
        /// </summary>
        SelectMedia = 181,
        /// <summary>
        /// First application launch key.
        /// </summary>
        LaunchApplication1 = 182,
        /// <summary>
        /// Second application launch key, 183, the last value before the Oem keys.
        /// </summary>
        LaunchApplication2 = 183,
        /// <summary>
        /// The semicolon key.
        /// </summary>
        [Published]
        Oem1 = 186,
        /// <summary>
        /// The semicolon key.
        /// </summary>
        [Published]
        OemSemicolon = 186,
        /// <summary>
        /// The plus key.
        /// </summary>
        [Published]
        Oemplus = 187,
        /// <summary>
        /// The comma key.
        /// </summary>
        [Published]
        Oemcomma = 188,
        /// <summary>
        /// The minus key.
        /// </summary>
        [Published]
        OemMinus = 189,
        /// <summary>
        /// The period key.
        /// </summary>
        [Published]
        OemPeriod = 190,
        /// <summary>
        /// The question mark key.
        /// </summary>
        [Published]
        OemQuestion = 191,
        /// <summary>
        /// The question mark key.
        /// </summary>
        [Published]
        Oem2 = 191,
        /// <summary>
        /// The tilde key.
        /// </summary>
        [Published]
        Oemtilde = 192,
        /// <summary>
        /// The tilde key.
        /// </summary>
        [Published]
        Oem3 = 192,
        /// <summary>
        /// The open bracket key.
        /// </summary>
        [Published]
        Oem4 = 219,
        /// <summary>
        /// The open bracket key.
        /// </summary>
        [Published]
        OemOpenBrackets = 219,
        /// <summary>
        /// The pipe key.
        /// </summary>
        [Published]
        OemPipe = 220,
        /// <summary>
        /// The pipe key.
        /// </summary>
        [Published]
        Oem5 = 220,
        /// <summary>
        /// The close bracket key.
        /// </summary>
        [Published]
        Oem6 = 221,
        /// <summary>
        /// The close bracket key.
        /// </summary>
        [Published]
        OemCloseBrackets = 221,
        /// <summary>
        /// The single quote key.
        /// </summary>
        [Published]
        Oem7 = 222,
        /// <summary>
        /// The single quote key.
        /// </summary>
        [Published]
        OemQuotes = 222,
        /// <summary>
        /// The bitmask to extract a key code from a key value.
        /// </summary>
        KeyCode = 65535,
        /// <summary>
        /// The SHIFT modifier key.
        /// </summary>
        Shift = 65536,
        /// <summary>
        /// The CTRL modifier key.
        /// </summary>
        Control = 131072,
        /// <summary>
        /// The ALT modifier key.
        /// </summary>
        Alt = 262144,
    }
}
