using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Melmedex.Utilities.CommandLine
{
    /// <summary>
    /// Multiple attributes let one field answer to several names, such as a single-letter and a
    /// long form.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class OptionAttribute : Attribute
    {
        /// <summary>
        /// Name of the option including the preceding sigil(s)
        /// </summary>
        public string Option;

        /// <summary>
        /// Description to be included in the help info
        /// </summary>
        public string HelpText;

        /// <summary>
        /// Should be the option hidden when showing help
        /// </summary>
        public bool Hidden;

        public OptionAttribute(string option, string helpText)
        {
            Option = option;
            HelpText = helpText;
        }
    }

    /// <summary>
    /// Supports reading of simple command line parameters such as -keepOutput, -file input.script, ...
    /// Handles the following types: bool, string, List of string.
    /// </summary>
    /// <typeparam name="TOptionContainer"></typeparam>
    public class OptionHandler<TOptionContainer>
    {
        /// <summary>
        /// All options are registered once here. A name used twice, ignoring case, makes
        /// Dictionary.Add throw.
        /// </summary>
        public OptionHandler()
        {
            extractOptions();
        }

        /// <summary>
        /// Iterates the fields of <see cref="TOptionContainer"/> type and registers a handler for each option
        /// attribute found on a field.
        /// </summary>
        /// <exception cref="ApplicationException">In case of failing to handle an option due to unsupported existing
        /// handler for the option type.</exception>
        private void extractOptions()
        {
            // GetFields() without binding flags returns public fields only.
            var fields = typeof(TOptionContainer).GetFields();
            foreach (FieldInfo field in fields)
            {
                var attributes = field.GetCustomAttributes(typeof(OptionAttribute), true);
                if (attributes != null)
                {
                    foreach (OptionAttribute attribute in attributes)
                    {
                        // Hidden options keep null help. They still parse, but WriteHelpText skips
                        // any handler whose help is null.
                        string help = null;
                        if (!attribute.Hidden)
                        {
                            help = attribute.HelpText;
                        }

                        // Keys are lower-cased so matching ignores case. The handler keeps the
                        // original spelling for help output.
                        _options.Add(attribute.Option.ToLower(), getOptionHandler(attribute.Option, help, field));
                        // Every bool option also gets a negated form that sets false, e.g.
                        // --keepOutput and --nokeepOutput. The negated form has null help, so it
                        // is never listed.
                        if (field.FieldType.TypeHandle.Equals(typeof(bool).TypeHandle))
                        {
                            _options.Add("no" + attribute.Option.ToLower(),
                                new InvertedBoolOptionHandler<TOptionContainer>("no" + attribute.Option, null, field));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects a handler for the given option based on the type of the target attribute
        /// </summary>
        /// <param name="name"></param>
        /// <param name="help"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException">If no handler for the given type is found</exception>
        private IOptionHandler<TOptionContainer> getOptionHandler(string name, string help, FieldInfo field)
        {
            // Types must match exactly. Subclasses or other list types fall through to the
            // exception.
            if (field.FieldType.TypeHandle.Equals(typeof(bool).TypeHandle))
            {
                return new BoolOptionHandler<TOptionContainer>(name, help, field);
            }
            else if (field.FieldType.TypeHandle.Equals(typeof(string).TypeHandle))
            {
                return new StringOptionHandler<TOptionContainer>(name, help, field);
            }
            else if (field.FieldType.TypeHandle.Equals(typeof(List<string>).TypeHandle))
            {
                return new StringListOptionHandler<TOptionContainer>(name, help, field);
            }

            throw new ApplicationException("Unhandled argument type: " + field.FieldType.ToString());
        }

        /// <summary>
        /// Main entry point for reading the external command line arguments.
        /// Copies the relevant tokens to respective option placeholders of type <see cref="TOptionContainer"/>
        /// </summary>
        /// <param name="dest">Container where the read settings will be saved</param>
        /// <param name="args">Command line (or any similar format) arguments</param>
        /// <param name="argHandler">Additional handler for options that are not recognised</param>
        public void ReadArguments(TOptionContainer dest, string[] args, 
            CustomArgumentHandler argHandler = null,
            CustomNonOptionArgumentHandler nonOptHandler = null)
        {
            // curArgNum is passed by ref so that a handler consuming a value moves the loop past
            // it.
            for (int curArgNum = 0; curArgNum < args.Length; ++curArgNum)
            {
                string arg = args[curArgNum];

                // by convention all arguments start with the sigil
                if (arg.StartsWith("-"))
                {
                    // TrimStart strips any number of dashes. The checks below enforce exactly one
                    // or two for recognised options.
                    string opt = arg.TrimStart(new char[] { '-' });

                    IOptionHandler<TOptionContainer> handler;
                    if (_options.TryGetValue(opt.ToLower(), out handler))
                    {
                        // A single-letter option must be written as "-x", two characters in all,
                        // so "--x" is rejected.
                        if (opt.Length == 1 && arg.Length != 2)
                        {
                            throw new InvalidOperationException(string.Format("use single dash with single character options such as '{0}'", opt));
                        }
                        // A longer option needs exactly two dashes. For example, "-file" leaves a
                        // difference of 1 and is rejected, while "--file" passes.
                        if (opt.Length > 1 && arg.Length - opt.Length != 2)
                        {
                            throw new InvalidOperationException(string.Format("use double dash with multiple character options such as '{0}'", opt));
                        }
                        handler.Process(args, ref curArgNum, dest);
                    }
                    // Check for a custom argument
                    else if (argHandler == null || !argHandler(opt, args, ref curArgNum))
                    {
                        throw new ApplicationException("Unrecognised argument " + opt);
                    }
                }
                else
                {
                    // Without a handler, any bare argument is an error.
                    if (nonOptHandler == null || !nonOptHandler(arg))
                    {
                        throw new ApplicationException("Unexpected non-option argument " + arg);
                    }
                }
            }
        }

        public void WriteHelpText(TextWriter dest)
        {
            // The padding width counts only options that will be listed.
            int maxNameLength = 0;
            foreach (IOptionHandler<TOptionContainer> handler in _options.Values)
            {
                if (handler.HelpText != null &&
                    handler.Name.Length > maxNameLength)
                {
                    maxNameLength = handler.Name.Length;
                }
            }

            foreach (IOptionHandler<TOptionContainer> handler in _options.Values)
            {
                string helpText = handler.HelpText;

                if (helpText != null)
                {
                    // Pads names so the dashes line up. For example, with "keepOutput" as the
                    // longest (10), "file" gets 6 spaces.
                    string nameSpacer = new string(' ', maxNameLength - handler.Name.Length);

                    string help;
                    if (handler.Name.Length == 1)
                    {
                        // The space after the name keeps single-letter rows aligned with long
                        // ones. "-x " and "--x" are both three characters, so every row reaches
                        // width maxNameLength + 4.
                        help = "  -{0} {1} - {2}";
                    }
                    else
                    {
                        help = "  --{0}{1} - {2}";
                    }

                    dest.WriteLine(help, handler.Name, nameSpacer, helpText);
                }
            }
        }

        private Dictionary<string, IOptionHandler<TOptionContainer>> _options =
            new Dictionary<string, IOptionHandler<TOptionContainer>>();
    }

    /// <summary>
    /// Name keeps the spelling given in the attribute, not the lower-cased lookup key.
    /// </summary>
    internal abstract class OptionHandlerBase<TOptionContainer> : IOptionHandler<TOptionContainer>
    {
        private readonly string _name;
        private readonly string _help;

        public OptionHandlerBase(string name, string helpText)
        {
            _name = name;
            _help = helpText;
        }

        public string Name
        {
            get { return _name; }
        }

        public string HelpText
        {
            get { return _help; }
        }

        /// <summary>
        /// Abstract method that handles the specific option and stores its value in <paramref name="dest"/>.
        /// </summary>
        /// <param name="args">list of command line parameters</param>
        /// <param name="argNum">index of the current parameter in the list of command line parameters</param>
        public abstract void Process(string[] args, ref int argNum, TOptionContainer dest);
    }

    internal class BoolOptionHandler<TOptionContainer> : OptionHandlerBase<TOptionContainer>
    {
        private readonly System.Reflection.FieldInfo _field;

        public BoolOptionHandler(string name, string help, System.Reflection.FieldInfo field) : base(name, help)
        {
            _field = field;
        }

        public override void Process(string[] args, ref int argNum, TOptionContainer dest)
        {
            // A flag takes no value, so argNum is left where it is.
            _field.SetValue(dest, true);
        }
    }

    internal class InvertedBoolOptionHandler<TOptionContainer> : OptionHandlerBase<TOptionContainer>
    {
        private readonly System.Reflection.FieldInfo _field;

        public InvertedBoolOptionHandler(string name, string help, System.Reflection.FieldInfo field) : base(name, help)
        {
            _field = field;
        }

        public override void Process(string[] args, ref int argNum, TOptionContainer dest)
        {
            _field.SetValue(dest, false);
        }
    }

    internal abstract class OptionHandlerWithArgument<TOptionContainer> : OptionHandlerBase<TOptionContainer>
    {
        public OptionHandlerWithArgument(string name, string help) : base(name, help)
        {
        }

        /// <summary>
        /// Configures and saves the specific option in a specific field of <paramref name="dest"/>
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="dest"></param>
        protected abstract void Process(string arg, object dest);

        /// <summary>
        /// This version of the Process method expects the option to have an argument. If the argument is missing
        /// an <see cref="ArgumentException"/> is thrown.
        /// </summary>
        /// <param name="args">list of command lin parameters</param>
        /// <param name="argNum">index of the current parameter in the list of command line parameters.</param>
        /// <exception cref="ArgumentException">Thrown if an argument is expected but the command line parameter list ends.</exception>
        public override void Process(string[] args, ref int argNum, TOptionContainer dest)
        {
            // Keeps the option token for the error message before argNum moves on.
            var option = args[argNum];

            argNum++;
            // The value is the next token. A token starting with "-" counts as missing, so values
            // cannot begin with a dash. On success argNum points at the value, and the caller's
            // increment skips it.
            if (argNum >= args.Length || args[argNum].StartsWith("-"))
            {
                throw new ArgumentException("Option " + option + " requires an argument");
            }

            Process(args[argNum], dest);
        }

    }

    internal class StringOptionHandler<TOptionContainer> : OptionHandlerWithArgument<TOptionContainer>
    {
        private readonly System.Reflection.FieldInfo _field;

        public StringOptionHandler(string name, string help, System.Reflection.FieldInfo field) : base(name, help)
        {
            _field = field;
        }

        protected override void Process(string arg, object dest)
        {
            _field.SetValue(dest, arg);
        }
    }

    internal class StringListOptionHandler<TOptionContainer> : OptionHandlerWithArgument<TOptionContainer>
    {
        private readonly System.Reflection.FieldInfo _field;

        public StringListOptionHandler(string name, string help, System.Reflection.FieldInfo field) : base(name, help)
        {
            _field = field;
        }

        protected override void Process(string arg, object dest)
        {
            // The list field must already hold a list on dest. Each occurrence appends, so
            // repeating the option collects every value.
            var list = (List<string>)_field.GetValue(dest);
            list.Add(arg);
        }
    }
}
