using System;
using System.Collections.Generic;

namespace Melmedex.Core.Commands
{
    /// <summary>The command context code on this thread runs in: the kernel's root context unless one is put in use.</summary>
    public static class CurrentContext
    {
        [ThreadStatic]
        private static Stack<IQueryContext> _contexts;

        /// <summary>The context used when none is in use on the thread.</summary>
        public static IProtectedContext Default { get; set; }

        public static IQueryContext AsQueryContext
        {
            get { return _contexts != null && _contexts.Count > 0 ? _contexts.Peek() : Default; }
        }

        public static IProtectedContext AsCommandContext
        {
            get { return AsQueryContext as IProtectedContext; }
        }

        /// <summary>Puts the context in use on this thread until the result is disposed.</summary>
        public static IDisposable Use(IQueryContext context)
        {
            if (_contexts == null)
                _contexts = new Stack<IQueryContext>();
            Stack<IQueryContext> contexts = _contexts;
            contexts.Push(context);
            return new Melmedex.Utilities.ScopedOperation(() => contexts.Pop());
        }
    }
}
