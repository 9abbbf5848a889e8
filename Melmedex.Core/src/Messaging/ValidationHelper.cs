using System;

namespace Melmedex.Core.Messaging
{
    /// <summary>Checks the Validation attributes (licensed capabilities or feature expressions) an operation carries.</summary>
    public static class ValidationHelper
    {
        /// <summary>True when the type carries no Validation attribute; no capability is licensed here, so one that does is refused.</summary>
        public static bool Evaluate(Type type)
        {
            return type != null && !Array.Exists(type.GetCustomAttributes(true), a => a.GetType().Name == "ValidationAttribute");
        }
    }
}
