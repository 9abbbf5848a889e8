using System;

namespace Melmedex.Utilities.Sdk
{
    /// <summary>
    /// An attribute that declares a type or a member as published, making internal doc generators actually parse them 
    /// </summary>
    public class PublishedAttribute : Attribute
    {
        public SupportLevel Level;

        /// <summary>The named-argument form of <see cref="Level"/>.</summary>
        public SupportLevel SupportLevel { get { return Level; } set { Level = value; } }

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
