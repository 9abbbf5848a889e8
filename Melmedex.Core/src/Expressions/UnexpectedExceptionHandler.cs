using System;
using System.Diagnostics;

namespace Melmedex.Core.Expressions
{
    /// <summary>Reports an exception that should not have happened and goes on.</summary>
    public static class UnexpectedExceptionHandler
    {
        public static void Handle(Exception ex)
        {
            Trace.WriteLine("Unexpected exception: " + ex);
        }
    }
}
