namespace Melmedex.Utilities
{
    using System;
    using Sdk;

    /// <summary>
    /// Decorate a method with this attribute to make the framework's messege dictionary
    /// machinery ignore invocations of this method.
    /// </summary>
    [Published]
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SkipMessagesForUpdateDictionaryAttribute : Attribute
    {
        /// <summary>
        /// Parameterless, so the attribute is applied simply as [SkipMessagesForUpdateDictionary].
        /// </summary>
        [Published]
        public SkipMessagesForUpdateDictionaryAttribute()
        {

        }
    }
}
