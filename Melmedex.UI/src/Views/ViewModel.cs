namespace Melmedex.UI.Views
{
}
