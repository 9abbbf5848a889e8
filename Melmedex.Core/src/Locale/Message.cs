using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Melviren.Rsm.Localization;

namespace Melmedex.Core.Locale
{
    /// <summary>
    /// Texts for the user: each is translated (for the language of the current UI culture) by the
    /// translations loaded into <see cref="MessageObject"/>, then formatted with its arguments in the
    /// current culture. The translation context is the assembly that asks.
    /// </summary>
    public static class Message
    {
        private static MessageObj _messageObject;

        public static MessageObj MessageObject
        {
            get
            {
                if (_messageObject == null)
                    _messageObject = new MessageObj(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, new TranslationHelper());
                return _messageObject;
            }
            set { _messageObject = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Format(string message, params object[] args)
        {
            return MessageObject.FormatWithContext(Assembly.GetCallingAssembly(), message, args);
        }

        public static string FormatWithContext(Assembly contextAssembly, string message, params object[] args)
        {
            return MessageObject.FormatWithContext(contextAssembly, message, args);
        }

        public static string FormatWithContext(string context, string message, params object[] args)
        {
            return MessageObject.FormatWithContext(context, message, args);
        }

        public static string FormatWithContexts(IEnumerable<Assembly> contextAssemblies, string message, params object[] args)
        {
            return MessageObject.FormatWithContexts(contextAssemblies, message, args);
        }

        /// <summary>Marks a text for the translation tools; it is translated where it is shown.</summary>
        public static string MarkAsTranslatable(string message)
        {
            return message;
        }
    }
}
