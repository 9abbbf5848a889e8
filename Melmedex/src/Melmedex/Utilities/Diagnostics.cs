using System;
using System.Reflection;
using System.Text;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Diagnostic helpers for exceptions.
    /// </summary>
    public static class Diagnostics
    {
        /// <summary>
        /// Marks a field or property of an exception whose value <see cref="FullExceptionTrace"/> writes out.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
        public class IncludeInTrace : Attribute
        {
        }

        /// <summary>
        /// The type, message, marked values and stack trace of an exception and of each inner exception.
        /// </summary>
        public static string FullExceptionTrace(Exception e)
        {
            StringBuilder sb = new StringBuilder();
            for (; e != null; e = e.InnerException)
            {
                sb.AppendFormat("{0}: {1}", e.GetType().FullName, e.Message).AppendLine();
                foreach (MemberInfo member in e.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!member.IsDefined(typeof(IncludeInTrace), true))
                        continue;
                    object value = member is FieldInfo ? ((FieldInfo)member).GetValue(e) : ((PropertyInfo)member).GetValue(e, null);
                    sb.AppendFormat("  {0} = {1}", member.Name, value).AppendLine();
                }
                sb.AppendLine(e.StackTrace);
                if (e.InnerException != null)
                    sb.AppendLine("Inner exception:");
            }
            return sb.ToString();
        }
    }
}
