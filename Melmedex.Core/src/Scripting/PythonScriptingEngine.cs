using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IronPython.Hosting;
using IronPython.Runtime.Exceptions;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace Melmedex.Core.Scripting
{
    /// <summary>
    /// Runs Python (IronPython) with the program in scope: Invoke(name, {args}) runs a kernel
    /// command in the current command context, as journals do, Entity(...) and Container(...) name
    /// the open project's data, and the Melmedex assemblies can be imported. Lines are gathered until they make a complete statement; a block ends at an empty line.
    /// </summary>
    public class PythonScriptingEngine : IScriptingEngine
    {
        private readonly ScriptEngine _engine;
        private readonly ScriptScope _scope;
        private readonly StringBuilder _buffer = new StringBuilder();

        public PythonScriptingEngine()
        {
            _engine = Python.CreateEngine();
            _engine.Runtime.LoadAssembly(typeof(PythonScriptingEngine).Assembly);
            _engine.Runtime.LoadAssembly(typeof(Melmedex.Utilities.Color).Assembly);
            _scope = _engine.CreateScope();
            _scope.SetVariable("Invoke", new Func<string, IDictionary<object, object>, object>(Invoke));
            _scope.SetVariable("Container", new Func<string, string, DataContainerReference>(Container));
            _scope.SetVariable("Entity", new Func<string, string, string, string, DataReference>(Entity));
            // site's exit and quit (the standard library is not shipped): called or shown at the prompt, they leave the interpreter.
            _engine.Execute("class Quitter:\n    def __call__(self, code=None): raise SystemExit(code)\n    __repr__ = __call__\nexit = quit = Quitter()", _engine.GetBuiltinModule());
        }

        public string VersionString => "IronPython " + _engine.LanguageVersion.ToString(3);
        public string Prompt => ">>> ";
        public string ContinuationPrompt => "... ";

        public void SetStandardOutput(Stream stream) => _engine.Runtime.IO.SetOutput(stream, Encoding.Default);
        public void SetStandardError(Stream stream) => _engine.Runtime.IO.SetErrorOutput(stream, Encoding.Default);
        public void SetStandardInput(Stream stream) => _engine.Runtime.IO.SetInput(stream, Encoding.Default);

        /// <summary>Runs a kernel command by name in the current command context and gives its result.</summary>
        public static object Invoke(string command, IDictionary<object, object> arguments)
        {
            IProtectedContext context = CurrentContext.AsCommandContext;
            if (context == null)
                throw new InvalidOperationException("No command context to run \"" + command + "\" in.");
            var args = new CommandManager.ArgDictionary();
            if (arguments != null)
                foreach (var pair in arguments)
                    args[pair.Key.ToString()] = pair.Value;
            return context.InvokeAsync(command, args).Wait();
        }

        /// <summary>The container of the open project with that type and name.</summary>
        public static DataContainerReference Container(string type, string name) =>
            new DataContainerReference(CurrentContext.AsQueryContext.Project.DataModel, type, name);

        /// <summary>The entity of the open project in that container with that type and name.</summary>
        public static DataReference Entity(string containerType, string containerName, string type, string name) =>
            new DataReference(Container(containerType, containerName), type, name);

        public bool InterpretInput(string line)
        {
            _buffer.Append(line).Append('\n');
            string text = _buffer.ToString();
            ScriptSource source = _engine.CreateScriptSourceFromString(text, SourceCodeKind.InteractiveCode);
            ScriptCodeParseResult parse = source.GetCodeProperties();
            // An open bracket or string asks for more; a block runs once an empty line ends it.
            if (parse == ScriptCodeParseResult.IncompleteToken || (parse == ScriptCodeParseResult.IncompleteStatement && line.Trim().Length > 0))
                return false;
            _buffer.Clear();
            if (parse == ScriptCodeParseResult.Empty)
                return true;
            Run(() => source.Execute(_scope));
            return true;
        }

        public void ExecuteFile(string path)
        {
            ScriptSource source = _engine.CreateScriptSourceFromFile(path, Encoding.UTF8, SourceCodeKind.File);
            Run(() => source.Execute(_scope));
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (SystemExitException)
            {
                throw new ScriptingExitException();
            }
            catch (Exception e)
            {
                // Python errors read as Python prints them.
                throw new ScriptingErrorException(_engine.GetService<ExceptionOperations>().FormatException(e).TrimEnd(), e);
            }
        }

        public IEnumerable<string> GetNames(string objectPath)
        {
            if (string.IsNullOrEmpty(objectPath))
                return _scope.GetVariableNames().Concat(_engine.GetBuiltinModule().GetVariableNames()).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToList();
            try
            {
                object target = _engine.CreateScriptSourceFromString(objectPath, SourceCodeKind.Expression).Execute(_scope);
                return _engine.Operations.GetMemberNames(target).OrderBy(n => n, StringComparer.Ordinal).ToList();
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
