using System;

namespace Melmedex.Utilities.Sdk
{
    /// <summary>
    /// An attribute that declares a type or a member as published, making internal doc generators actually parse them 
    /// </summary>
    public class PublishedAttribute : Attribute
    {
        public SupportLevel Level;

        public PublishedAttribute(SupportLevel level)
        {
            this.Level = level;
        }

        /// <summary>
        /// The parameterless form publishes at SupportLevel.Sdk.
        /// </summary>
        public PublishedAttribute()
        {
            this.Level = SupportLevel.Sdk;
        }
    }
}
