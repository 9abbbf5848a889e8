/*
 * Declares a typed selection query and a project-replacement notice for views.
 */
namespace Melmedex.UI.Abstract
{
    public interface IUserInteractionView
    {
        IUISelection GetUserInteractionSelection<T>();
        void OnProjectAboutToReplace();
    }
}
