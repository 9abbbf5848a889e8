namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Bit flags combined with |.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    [System.Flags]
    public enum AttributePreferences
    {
        [Melmedex.Utilities.Sdk.Published]
        None = 0,
        [Melmedex.Utilities.Sdk.Published]
        InitiallyChecked = 1,
        [Melmedex.Utilities.Sdk.Published]
        Checkable = 2,
        /// <summary>
        /// Marker bit for "no attribute found". Note that Static, TextValue and TextListValue were
        /// placed above it.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Extension)]
        NoneFound = 4,  // Should always be the next available bit. This is used only when the reflection code
                        // does not find an attribute on the dll or other similar method for retrieval of declarations.
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Extension)]
        Static = 8,
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Extension)]
        TextValue= 16,               //Set this attribute item if it is an array of values separated by a \n (eg QTY\nCost)
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Extension)]
        TextListValue= 32            //Set this attribute item if it is an array of values separated by comma in a pair of curly brackets (eg {FIELD,GROUP}) 
    }
}
