namespace Melmedex.Core.Scripting
{
    /// <summary>Gives the program's one scripting engine, made on first use.</summary>
    public static class ScriptingEngineFactory
    {
        private static readonly object _lock = new object();
        private static IScriptingEngine _engine;

        public static IScriptingEngine GetScriptingEngine()
        {
            lock (_lock)
                return _engine ?? (_engine = new PythonScriptingEngine());
        }
    }
}
