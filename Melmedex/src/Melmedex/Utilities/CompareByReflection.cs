/*
 * Names each public readable property and public field whose values differ between two objects of
 * the same runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Melmedex.Utilities
{
    static public class CompareByReflection
    {
        static public IEnumerable<string> GetDifferingPublicFieldsAndProperties(object x, object y)
        {
            // The method is an iterator, so this check runs on first enumeration rather than at
            // the call; a subclass against its base throws.
            if (x.GetType() != y.GetType())
                throw new InvalidOperationException("Types differ");

            Type type = x.GetType();
            var properties = type.GetProperties().Where(pi => pi.CanRead);
            var fields = type.GetFields();

            foreach (MemberInfo memberInfo in properties.Concat<MemberInfo>(fields))
            {
                object xValue = memberInfo.GetValue(x);
                object yValue = memberInfo.GetValue(y);
                // Two nulls count as equal; types without their own Equals compare by reference.
                if (!object.Equals(xValue, yValue))
                    yield return memberInfo.Name;
            }
        }
    }
}
