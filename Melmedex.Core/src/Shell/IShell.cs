namespace Melmedex.Core.Shell
{
    /// <summary>A console that hosts the scripting engine.</summary>
    public interface IShell
    {
    }
}
