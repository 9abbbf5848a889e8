using System;
using System.IO;
using System.Threading;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Calls a function again when it fails with an I/O error, as file systems sometimes do for a moment.
    /// </summary>
    public static class FuncRetries
    {
        public static T Invoke<T>(Func<T> func, int attempts)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return func();
                }
                catch (IOException)
                {
                    if (attempt >= attempts)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }
    }
}
