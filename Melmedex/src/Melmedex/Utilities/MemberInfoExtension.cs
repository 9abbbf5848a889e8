/*
 * Reads a value through reflection from either a field or a property, so callers need not tell the
 * two apart.
 */
using System;
using System.Reflection;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Reads a field or a property alike.
    /// </summary>
    public static class MemberInfoExtension
    {
        public static object GetValue(this MemberInfo member, object obj)
        {
            var field = member as FieldInfo;
            if (field != null)
                return field.GetValue(obj);
            var property = member as PropertyInfo;
            if (property != null)
                return property.GetValue(obj, null);
            // Methods, events, nested types and other kinds of member are refused.
            throw new ArgumentException(string.Format("{0} is neither a field nor a property", member.Name));
        }
    }
}
