using System;

namespace Melmedex.Utilities.Sdk
{
    /// <summary>
    /// An assembly attribute that makes internal doc generators publish all types in this assembly in a given namespace
    /// even though their .NET namespace may not be the same
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class InternalNamespaceAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple is set, so one assembly can declare several namespaces.
        /// </summary>
        string _ns;

        /// <summary>
        /// The value is stored as given; null or empty is not rejected here.
        /// </summary>
        public InternalNamespaceAttribute(string @namespace)
        {
            _ns = @namespace;
        }

        /// <summary>
        /// A public setter lets the namespace also be given as a named argument in the attribute
        /// usage.
        /// </summary>
        public string Namespace
        {
            set { _ns = value; }
            get { return _ns; }
        }
    }
}
