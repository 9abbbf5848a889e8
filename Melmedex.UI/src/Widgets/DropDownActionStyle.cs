/*
 * Drop-down display style: action image only, name only, or both.
 */
namespace Melmedex.UI.Widgets
{
    public enum DropDownActionStyle
    {
        ActionImageOnly = 0,
        ActionNameOnly = 1,
        ActionImageAndName = 2
    }
}
