/*
 * Throws an ApplicationException when the named environment variable, trimmed of surrounding
 * quotes and spaces, exactly equals the given location; an unset variable does nothing.
 */
using System;

namespace Melmedex.Utilities
{
    public static class ErrorInjector
    {
        public const string EnvironmentVariable = "MELMEDEX_FRAMEWORK_INJECT_ERROR";

        public static void CheckLocation(string location)
        {
            var locationToInjectError = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if(locationToInjectError != null)
            {
                locationToInjectError = locationToInjectError.Trim(new [] {'"', ' '});
                if(locationToInjectError == location)
                    throw new ApplicationException(string.Format("Injected error: {0}", location));
            }
        }
    }
}
