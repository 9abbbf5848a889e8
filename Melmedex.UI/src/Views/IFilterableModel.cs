/*
 * Model contract exposing an enable switch, filter choices and a settable filter string.
 */
namespace Melmedex.UI.Views
{
    internal interface IFilterableModel
    {
        bool EnableFilter { get; }
        string[] FilterItems { get; } 
        string Filter { get; set; }
    }
}
