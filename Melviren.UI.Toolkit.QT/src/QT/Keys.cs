using System;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Specifies key codes and modifiers.
    /// </summary>
    [Flags]
    public enum Keys
    {
        /// <summary>
        /// The modifier key mask.
        /// </summary>
        Modifiers = unchecked((int)0xFE000000),
        /// <summary>
        /// No key pressed.
        /// </summary>
        None = 0,
        /// <summary>
        /// Cancel key.
        /// </summary>
        Cancel = 0x00000003, // CTRL+C
        /// <summary>
        /// Space (the Spacebar).
        /// </summary>
        Space = 0x00000020,
        /// <summary>
        /// ! (Exclamation sign, U+0021 EXCLAMATION MARK).
        /// </summary>
        ExclamationMark = 0x00000021,
        /// <summary>
        /// " (Double quote, U+0022 QUOTATION MARK).
        /// </summary>
        DoubleQuotes = 0x00000022,
        /// <summary>
        /// # (Pound sign, U+0023 NUMBER SIGN).
        /// </summary>
        PoundSign = 0x00000023,
        /// <summary>
        /// $ (Dollar sign, U+0024 DOLLAR SIGN).
        /// </summary>
        DollarSign = 0x00000024, 
        /// <summary>
        /// % (Percent sign, U+0025 PERCENT SIGN).
        /// </summary>
        PercentSign = 0x00000025,
        /// <summary>
        /// &amp; (Ampersand, U+0026 AMPERSAND).
        /// </summary>
        Ampersand = 0x00000026,
        /// <summary>
        /// ' (U+0027 APOSTROPHE).
        /// </summary>
        OemQuotes = 0x00000027,
        /// <summary>
        /// Same as OemQuotes (See OemQuotes).
        /// </summary>
        Oem7 = 0x00000027,
        /// <summary>
        /// ( (Left parenthesis, U+0028 LEFT PARENTHESIS).
        /// </summary>
        LeftParenthesis = 0x00000028,
        /// <summary>
        /// ) (Right parenthesis, U+0029 RIGHT PARENTHESIS).
        /// </summary>
        RightParanthesis = 0x00000029,
        /// <summary>
        /// * (Asterisk, U+002A ASTERISK).
        /// </summary>
        Multiply = 0x0000002A,
        /// <summary>
        /// (Plus sign, U+002B PLUS SIGN).
        /// </summary>
        Add = 0x0000002B,
        /// <summary>
        /// (Comma sign, U+002C COMMA).
        /// </summary>
        Oemcomma = 0x0000002C,
        /// <summary>
        /// (Minus sign, U+002D HYPHEN-MINUS).
        /// </summary>
        Subtract = 0x0000002D,
        /// <summary>
        /// Same as Subtract (See Subtract).
        /// </summary>
        OemMinus = 0x0000002D,
        /// <summary>
        /// (Full stop, U+002E FULL STOP).
        /// </summary>
        OemPeriod = 0x0000002E,
        /// <summary>
        /// (Slash, U+002F SOLIDUS).
        /// </summary>
        OemQuestion = 0x0000002F, // = Oem 2 key code
        /// <summary>
        /// (Slash, U+002F SOLIDUS). (Duplicate entry).
        /// </summary>
        Divide = 0x0000002F,
        /// <summary>
        /// Same as Divide (Duplicate entry). (See Divide).
        /// </summary>
        Oem2 = 0x0000002F,
        /// <summary>
        /// 0 key.
        /// </summary>
        D0 = 0x00000030,
        /// <summary>
        /// 1 key.
        /// </summary>
        D1 = 0x00000031,
        /// <summary>
        /// 2 key.
        /// </summary>
        D2 = 0x00000032,
        /// <summary>
        /// 3 key.
        /// </summary>
        D3 = 0x00000033,
        /// <summary>
        /// 4 key.
        /// </summary>
        D4 = 0x00000034,
        /// <summary>
        /// 5 key.
        /// </summary>
        D5 = 0x00000035,
        /// <summary>
        /// 6 key.
        /// </summary>
        D6 = 0x00000036,
        /// <summary>
        /// 7 key.
        /// </summary>
        D7 = 0x00000037,
        /// <summary>
        /// 8 key.
        /// </summary>
        D8 = 0x00000038,
        /// <summary>
        /// 9 key.
        /// </summary>
        D9 = 0x00000039,
        /// <summary>
        /// : (Colon, U+003A COLON).
        /// </summary>
        Colon = 0x0000003A,
        /// <summary>
        /// ; (Semicolon, U+003B SEMICOLON).
        /// </summary>
        OemSemicolon = 0x0000003B,
        /// <summary>
        /// Same as OemSemicolon. (See OemSemicolon).
        /// </summary>
        Oem1 = 0x0000003B,
        /// <summary>
        /// &lt; (Less than, U+003C LESS-THAN SIGN).
        /// </summary>
        LessThan = 0x0000003C,
        /// <summary>
        /// = (Equal sign, U+003D EQUALS SIGN).
        /// </summary>
        Oemplus = 0x0000003D,
        /// <summary>
        /// &gt; (&gt; greater than, U+003E &gt; GREATER-THAN SIGN).
        /// </summary>
        GreaterThan = 0x0000003E,
        /// <summary>
        /// ?  (Question mark, U+003F QUESTION MARK).
        /// </summary>
        QuestionMark = 0x0000003F,
        /// <summary>
        /// @ commercial at, U+0040 COMMERCIAL AT).
        /// </summary>
        AtSymbol = 0x00000040,
        // A-Z
        /// <summary>
        /// A key.
        /// </summary>
        A = 0x00000041,
        /// <summary>
        /// B key.
        /// </summary>
        B = 0x00000042,
        /// <summary>
        /// C key.
        /// </summary>
        C = 0x00000043,
        /// <summary>
        /// D key.
        /// </summary>
        D = 0x00000044,
        /// <summary>
        /// E key.
        /// </summary>
        E = 0x00000045,
        /// <summary>
        /// F key.
        /// </summary>
        F = 0x00000046,
        /// <summary>
        /// G key.
        /// </summary>
        G = 0x00000047,
        /// <summary>
        /// H key.
        /// </summary>
        H = 0x00000048,
        /// <summary>
        /// I key.
        /// </summary>
        I = 0x00000049,
        /// <summary>
        /// J key.
        /// </summary>
        J = 0x0000004A,
        /// <summary>
        /// K key.
        /// </summary>
        K = 0x0000004B,
        /// <summary>
        /// L key.
        /// </summary>
        L = 0x0000004C,
        /// <summary>
        /// M key.
        /// </summary>
        M = 0x0000004D,
        /// <summary>
        /// N key.
        /// </summary>
        N = 0x0000004E,
        /// <summary>
        /// O key.
        /// </summary>
        O = 0x0000004F,
        /// <summary>
        /// P key.
        /// </summary>
        P = 0x00000050,
        /// <summary>
        /// Q key.
        /// </summary>
        Q = 0x00000051,
        /// <summary>
        /// R key.
        /// </summary>
        R = 0x00000052,
        /// <summary>
        /// S key.
        /// </summary>
        S = 0x00000053,
        /// <summary>
        /// T key.
        /// </summary>
        T = 0x00000054,
        /// <summary>
        /// U key.
        /// </summary>
        U = 0x00000055,
        /// <summary>
        /// V key.
        /// </summary>
        V = 0x00000056,
        /// <summary>
        /// W key.
        /// </summary>
        W = 0x00000057,
        /// <summary>
        /// X key.
        /// </summary>
        X = 0x00000058,
        /// <summary>
        /// Y key.
        /// </summary>
        Y = 0x00000059,
        /// <summary>
        /// Z key.
        /// </summary>
        Z = 0x0000005A,
        /// <summary>
        /// [ (Left square bracket, U+005B LEFT SQUARE BRACKET).
        /// </summary>
        OemOpenBrackets = 0x0000005B,
        /// <summary>
        /// Same as OemOpenBrackets (See OemOpenBrackets).
        /// </summary>
        Oem4 = 0x0000005B,
        /// <summary>
        /// \ (Backslash, U+005C REVERSE SOLIDUS).
        /// </summary>
        OemPipe = 0x0000005C,
        /// <summary>
        /// Same as OemPipe (See OemPipe).
        /// </summary>
        Oem5 = 0x0000005C,
        /// <summary>
        /// ] (Right square bracket, U+005D RIGHT SQUARE BRACKET).
        /// </summary>
        OemCloseBrackets = 0x0000005D,
        /// <summary>
        /// Same as OemCloseBrackets (See OemCloseBrackets).
        /// </summary>
        Oem6 = 0x0000005D,
        /// <summary>
        /// ^ (Circumflex accent, U+005E CIRCUMFLEX ACCENT).
        /// </summary>
        Carot = 0x0000005E,
        /// <summary>
        /// _ Low line, U+005F LOW LINE).
        /// </summary>
        Underscore = 0x0000005F,
        /// <summary>
        /// ` Grave accent, U+0060 GRAVE ACCENT).
        /// </summary>
        Oemtilde = 0x00000060,
        /// <summary>
        /// Same as Oemtilde (See Oemtilde).
        /// </summary>
        Oem3 = 0x00000060,
        /// <summary>
        /// { (Left curly brace, U+007B LEFT CURLY BRACKET).
        /// </summary>
        LeftBrace = 0x0000007B,
        /// <summary>
        /// | (Vertical bar, U+007C VERTICAL LINE).
        /// </summary>
        Bar = 0x0000007C,
        /// <summary>
        /// } (Right curly brace, U+007D RIGHT CURLY BRACKET).
        /// </summary>
        RightBrace = 0x0000007D,
        /// <summary>
        /// ~TILDE operator, U+007E TILDE).
        /// </summary>
        Tilde = 0x0000007E, 
        /// <summary>
        /// ESC key.
        /// </summary>
        Escape = 0x01000000,
        /// <summary>
        /// TAB key.
        /// </summary>
        Tab = 0x01000001,
        /// <summary>
        /// Back Tab key.
        /// </summary>
        Backtab = 0x01000002,
        /// <summary>
        /// Backspace key.
        /// </summary>
        Back = 0x01000003,
        /// <summary>
        /// ENTER key.
        /// </summary>
        Return = 0x01000004,
        /// <summary>
        /// ENTER key on the keypad.
        /// </summary>
        Enter = 0x01000005,
        /// <summary>
        /// INS (INSERT) key.
        /// </summary>
        Insert = 0x01000006,
        /// <summary>
        /// DEL key.
        /// </summary>
        Delete = 0x01000007,
        /// <summary>
        /// PAUSE key.
        /// </summary>
        Pause = 0x01000008,
        /// <summary>
        /// special Print Screen key.
        /// </summary>
        PrintScreen = 0x01000009,
        /// <summary>
        /// Same as PrintScreen.
        /// </summary>
        Snapshot = 0x01000009,
        /// <summary>
        /// CLEAR key.
        /// </summary>
        Clear = 0x0100000B,
        /// <summary>
        /// HOME key.
        /// </summary>
        Home = 0x01000010,
        /// <summary>
        /// END key.
        /// </summary>
        End = 0x01000011,
        /// <summary>
        /// Left arrow key.
        /// </summary>
        Left = 0x01000012,
        /// <summary>
        /// Up arrow key.
        /// </summary>
        Up = 0x01000013,
        /// <summary>
        /// Right arrow key.
        /// </summary>
        Right = 0x01000014,
        /// <summary>
        /// Down arrow key.
        /// </summary>
        Down = 0x01000015,
        /// <summary>
        /// Page Up  key.
        /// </summary>
        PageUp = 0x01000016,
        /// <summary>
        /// Same as PageUp (See PageUp).
        /// </summary>
        Prior = 0x01000016,
        /// <summary>
        /// Page Down key.
        /// </summary>
        PageDown = 0x01000017,
        /// <summary>
        /// Page Down key.
        /// </summary>
        Next = 0x01000017,

        /// <summary>
        /// SHIFT key.
        /// </summary>
        ShiftKey = 0x01000020, // modifiers
        /// <summary>
        /// CTRL key.
        /// </summary>
        ControlKey = 0x01000021,
        /// <summary>
        /// Meta key, which on Mac are the COMMAND keys (⌘).
        /// </summary>
        MetaKey = 0x01000022,
        /// <summary>
        /// ALT key.
        /// </summary>
        AltKey = 0x01000023,

        /// <summary>
        /// CAPS LOCK key.
        /// </summary>
        CapsLock = 0x01000024,
        /// <summary>
        /// Same as CapsLock (See CapsLock).
        /// </summary>
        Capital = 0x01000024,
        /// <summary>
        /// NUM LOCK key.
        /// </summary>
        NumLock = 0x01000025,
        /// <summary>
        /// SCROLL LOCK key.
        /// </summary>
        Scroll = 0x01000026,


        // F1-F24
        /// <summary>
        /// F1 key.
        /// </summary>
        F1 = 0x01000030,
        /// <summary>
        /// F2 key.
        /// </summary>
        F2 = 0x01000031,
        /// <summary>
        /// F3 key.
        /// </summary>
        F3 = 0x01000032,
        /// <summary>
        /// F4 key.
        /// </summary>
        F4 = 0x01000033,
        /// <summary>
        /// F5 key.
        /// </summary>
        F5 = 0x01000034,
        /// <summary>
        /// F6 key.
        /// </summary>
        F6 = 0x01000035,
        /// <summary>
        /// F7 key.
        /// </summary>
        F7 = 0x01000036,
        /// <summary>
        /// F8 key.
        /// </summary>
        F8 = 0x01000037,
        /// <summary>
        /// F9 key.
        /// </summary>
        F9 = 0x01000038,
        /// <summary>
        /// F10 key.
        /// </summary>
        F10 = 0x01000039,
        /// <summary>
        /// F11 key.
        /// </summary>
        F11 = 0x0100003a,
        /// <summary>
        /// F12 key.
        /// </summary>
        F12 = 0x0100003b,
        /// <summary>
        /// F13 key.
        /// </summary>
        F13 = 0x0100003c,
        /// <summary>
        /// F14 key.
        /// </summary>
        F14 = 0x0100003d,
        /// <summary>
        /// F15 key.
        /// </summary>
        F15 = 0x0100003e,
        /// <summary>
        /// F16 key.
        /// </summary>
        F16 = 0x0100003f,
        /// <summary>
        /// F17 key.
        /// </summary>
        F17 = 0x01000040,
        /// <summary>
        /// F18 key.
        /// </summary>
        F18 = 0x01000041,
        /// <summary>
        /// F19 key.
        /// </summary>
        F19 = 0x01000042,
        /// <summary>
        /// F20 key.
        /// </summary>
        F20 = 0x01000043,
        /// <summary>
        /// F21 key.
        /// </summary>
        F21 = 0x01000044,
        /// <summary>
        /// F22 key.
        /// </summary>
        F22 = 0x01000045,
        /// <summary>
        /// F23 key.
        /// </summary>
        F23 = 0x01000046,
        /// <summary>
        /// F24 key.
        /// </summary>
        F24 = 0x01000047,
        /// <summary>
        /// APPS key.
        /// </summary>
        Apps = 0x01000055,
        /// <summary>
        /// HELP key.
        /// </summary>
        Help = 0x01000058,

        // Media keys
        /// <summary>
        /// BROWSER BACK key.
        /// </summary>
        BrowserBack = 0x01000061,
        /// <summary>
        /// BROWSER FORWARD key.
        /// </summary>
        BrowserForward = 0x01000062,
        /// <summary>
        /// BROWSER STOP key.
        /// </summary>
        BrowserStop = 0x01000063,
        /// <summary>
        /// BROWSER REFRESH key.
        /// </summary>
        BrowserRefresh = 0x01000064,
        /// <summary>
        /// VOLUME DOWN key.
        /// </summary>
        VolumeDown = 0x01000070,
        /// <summary>
        /// VOLUME MUTE key.
        /// </summary>
        VolumeMute = 0x01000071,
        /// <summary>
        /// VOLUME UP key.
        /// </summary>
        VolumeUp = 0x01000072,
        /// <summary>
        /// MEDIA PLAY/PAUSE key.
        /// </summary>
        MediaPlayPause = 0x01000080,
        /// <summary>
        /// MEDIA STOP key.
        /// </summary>
        MediaStop = 0x01000081,
        /// <summary>
        /// MEDIA PREV TRACK key.
        /// </summary>
        MediaPreviousTrack = 0x01000082,
        /// <summary>
        /// MEDIA NEXT TRACK key.
        /// </summary>
        MediaNextTrack = 0x01000083,
        /// <summary>
        /// BROWSER HOME key.
        /// </summary>
        BrowserHome = 0x01000090,
        /// <summary>
        /// BROWSER FAVORITES key.
        /// </summary>
        BrowserFavorites = 0x01000091,
        /// <summary>
        /// BROWSER SEARCH key.
        /// </summary>
        BrowserSearch = 0x01000092,
        /// <summary>
        /// LAUNCH MAIL key.
        /// </summary>
        LaunchMail = 0x010000a0,
        /// <summary>
        /// LAUNCH MEDIA key.
        /// </summary>
        SelectMedia = 0x010000a1,
        /// <summary>
        /// LAUNCH (APP1) key.
        /// </summary>
        LaunchApplication1 = 0x010000a2,
        /// <summary>
        /// LAUNCH (APP2) key.
        /// </summary>
        LaunchApplication2 = 0x010000a3,


        /// <summary>
        /// Mask for all keys without any modifiers.
        /// </summary>
        KeyCode = 0x01ffffff,
        /// <summary>
        /// Shift The SHIFT key (OR'd with the key code).
        /// </summary>
        Shift = 0x02000000,
        /// <summary>
        /// Ctrl The CTRL key (OR'd with the key code).
        /// </summary>
        Control = 0x04000000,
        /// <summary>
        /// The ALT key (OR'd with the key code).
        /// </summary>
        Alt = 0x08000000,
        /// <summary>
        /// Mask that strips the keypad modifier.
        /// </summary>
        KeypadModifierStripper = 0x1FFFFFFF,
        /// <summary>
        /// Mask for keypad modifier key.
        /// </summary>
        KeypadModifier = 0x20000000,
    }
}
