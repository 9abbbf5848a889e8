using System;

namespace Melmedex.Utilities
{
    /// <summary>This attribute is used by specific static classes that require static initialization by
    /// loading the class type, but otherwise are never explicitly referenced by any code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class LoadTimeInitializerAttribute : Attribute
    {
        public LoadTimeInitializerAttribute(Type type)
        {
            Type = type;
        }

        public Type Type;
    }
}
