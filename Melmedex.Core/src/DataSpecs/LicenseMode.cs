namespace Melmedex.Core.DataSpecs
{
    /// <summary>The licence level a property needs to be shown. All, the only level, hides nothing.</summary>
    public enum LicenseMode
    {
        All
    }
}
