namespace Melmedex.Utilities
{
    /// <summary>
    /// The application configuration as the IoC container hands it out (see <see cref="ApplicationConfiguration"/>).
    /// </summary>
    public interface IApplicationConfiguration
    {
    }
}
