using System;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// Attribute for specifying state
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class StateAttribute : Attribute
    {
        OpClass _opClass;
        /// <summary>
        /// Constructor of StateAttribute
        /// </summary>
        /// <param name="opClass"></param>
        public StateAttribute(OpClass opClass)
        {
            // Inherited is false here, so a subclass does not receive its base class's state and
            // must declare its own.
            _opClass = opClass;
        }
        /// <summary>
        /// Get the OpClass
        /// </summary>
        public OpClass OpClass
        {
            get { return _opClass; }
        }
    }

}
