namespace Melmedex.UI.Graphics
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Controller handed to a scene through IScene.SetController.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISceneController
    {

    }
}
