/*
 * Attribute that marks a class, repeatably and inheritably, with either a public integer
 * capability list or an internal feature expression; each constructor sets just one of the two.
 */
using Melmedex.Utilities.Sdk;
using System;

namespace Melmedex.UI.Attributes
{
    [Published(SupportLevel.Supported)]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ValidationAttribute : Attribute
    {
        [Published(SupportLevel.Supported)]
        public ValidationAttribute(int[] capabilities)
        {
            this._capabilities = capabilities;
        }

        public ValidationAttribute(string featureExpression)
        {
            this._featureExpression = featureExpression;
        }

        /// <summary>
        /// Runs before either constructor body, so the string constructor leaves Capabilities as an
        /// empty array, not null.
        /// </summary>
        private int[] _capabilities = new int[0];
        private readonly string _featureExpression;

        [Published(SupportLevel.Supported)]
        public int[] Capabilities
        {
            get
            {
                return this._capabilities;
            }
        }

        internal string FeatureExpression
        {
            get
            {
                return this._featureExpression;
            }
        }
    }
}
