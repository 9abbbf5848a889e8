namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Bit flags. On and Off for the same property are separate bits, so both, or neither, can be
    /// set.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    [System.Flags]
    public enum AttributeOptions
    {
        [Melmedex.Utilities.Sdk.Published]
        None = 0,
        [Melmedex.Utilities.Sdk.Published]
        InitialVisibilityOn = 1,
        [Melmedex.Utilities.Sdk.Published]
        InitialVisibilityOff = 2,
        [Melmedex.Utilities.Sdk.Published]
        InitialEnablingOn = 4,
        [Melmedex.Utilities.Sdk.Published]
        InitialEnablingOff = 8,
        [Melmedex.Utilities.Sdk.Published]
        UseCallback = 16,
        [Melmedex.Utilities.Sdk.Published]
        BetaOperation = 32,
        AlphaOperation = 64,
        /// <summary>
        /// The highest bit is a marker for "no attribute found", so any new option must go below it
        /// and the marker must stay the next free bit.
        /// </summary>
        NoneFound = 128     // Should always be the next available bit. This is used only when the reflection code
                            // does not find an attribute on the dll or other similar method for retrieval of declarations.
    }
}
