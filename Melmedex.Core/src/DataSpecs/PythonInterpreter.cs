using IronPython.Hosting;
using Microsoft.Scripting.Hosting;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>Runs small Python scripts (those a spec attaches to its properties) in one scope that keeps its variables.</summary>
    public class PythonInterpreter
    {
        private readonly ScriptEngine _engine = Python.CreateEngine();
        private readonly ScriptScope _scope;

        public PythonInterpreter()
        {
            _scope = _engine.CreateScope();
        }

        public void SetVariable(string name, object value) => _scope.SetVariable(name, value);

        public void Execute(string script) => _engine.Execute(script, _scope);
    }
}
