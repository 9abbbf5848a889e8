namespace Melmedex.Core.Commands
{
    /// <summary>The licensed feature a command belongs to; null, since no command of the core is tied to one.</summary>
    public static class GetCommandFeatureNameQuery
    {
        public static string InvokeAndWait(IQueryContext context, string commandName)
        {
            return null;
        }
    }
}
