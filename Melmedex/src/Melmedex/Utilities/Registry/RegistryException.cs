/*
 * An exception for registry operations that fail, which can carry the RegistryResult code returned
 * by the native registry call.
 */
using System;
using System.Runtime.Serialization;

namespace Melmedex.Utilities.Registry
{
    [Sdk.Published]
    public class RegistryException : Exception
    {
        public RegistryException() : base() { }
        public RegistryException(string msg) : base(msg) { }
        public RegistryException(string msg, Exception inner) : base(msg, inner) { }
        protected RegistryException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }

        private RegistryResult _result;

        /// <summary>
        /// Only this constructor sets the result; the others leave RegistryResult at the enum's
        /// default value.
        /// </summary>
        [Sdk.Published]
        public RegistryException(RegistryResult result) { _result = result; }
        [Sdk.Published]
        public RegistryResult RegistryResult { get { return _result; } }
    }
}
