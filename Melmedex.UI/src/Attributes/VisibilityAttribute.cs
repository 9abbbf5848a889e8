using Melmedex.Utilities.Sdk;
using System;

namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Property of a class with this attribute [Visibility] has a visibility of [AttributeOption]
    /// </summary>
    [Published]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class VisibilityAttribute : Attribute
    {
        /// <summary>
        /// Fixed at construction; only Feature can change after that.
        /// </summary>
        private AttributeOptions _options;

        /// <summary>
        /// Visibility attribute constructor
        /// </summary>
        /// <param name="options">attribute option</param>
        [Published]
        public VisibilityAttribute(AttributeOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// visibility option
        /// </summary>
        [Published]
        public AttributeOptions Options { get { return _options; } }

        private string _feature;

        /// <summary>
        /// Stored as given, with no check; it stays null unless a setter assigns it.
        /// </summary>
        public string Feature
        {
            get { return _feature; }
            set { _feature = value; }
        }
    }
}
