using System;

namespace Melmedex.Core.Messaging
{
    /// <summary>Checks that a type can serve as an operation.</summary>
    public static class ValidationHelper
    {
        /// <summary>True when the type is a concrete class that can be created without arguments.</summary>
        public static bool Evaluate(Type type)
        {
            return type != null && type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null;
        }
    }
}
