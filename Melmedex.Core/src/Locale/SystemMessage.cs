using System.Globalization;

namespace Melmedex.Core.Locale
{
    /// <summary>Texts for logs and developers: never translated, formatted in the invariant culture.</summary>
    public static class SystemMessage
    {
        public static string Format(string message, params object[] args)
        {
            if (args == null || args.Length == 0)
                return message;
            return string.Format(CultureInfo.InvariantCulture, message, args);
        }
    }
}
