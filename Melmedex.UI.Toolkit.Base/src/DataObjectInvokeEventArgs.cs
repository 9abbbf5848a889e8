/*
 * Carries a method name and its argument array to handlers; the array is stored by reference, so
 * the raiser and handlers share its elements.
 */
using System;
namespace Melmedex.UI.Toolkit
{
    public class DataObjectInvokeEventArgs : EventArgs
    {
        string _methodName;
        object[] _args;
        public DataObjectInvokeEventArgs(string methodName, object[] args)
        {
            _methodName = methodName;
            _args = args;
        }

        public string MethodName { get { return _methodName; } }
        public object[] Arguments { get { return _args; } }
    }
}
