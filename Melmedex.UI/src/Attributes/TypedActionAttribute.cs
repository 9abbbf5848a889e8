using System;

namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Specifies the GuiOperation options.
    /// </summary>
    public class TypedActionAttribute : Attribute
    {
        /// <summary>
        /// The values are single bits (1, 2 and 4), but the enum has no Flags attribute; a field
        /// holds one of them at a time.
        /// </summary>
        internal enum Alignment
        {
            CenterInWorkspace = 0x00000001,
            RightToEditButton = 0x00000002,
            BelowEditButton = 0x00000004,
        }

        string _displayText;
        Type _argsType;
        Alignment _alignment = Alignment.CenterInWorkspace;

        /// <summary>
        /// Initializes a new instance of <see cref="TypedActionAttribute "/> class.
        /// </summary>
        public TypedActionAttribute()
        {
            // GuiOperationArgs is the default argument type; setting ArgsType to null means no
            // argument is passed.
            _argsType = typeof(GuiOperationArgs);
        }

        /// <summary>
        /// Gets or sets string text to be displayed as head info of editor.
        /// </summary>
        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        /// <summary>
        /// Gets or sets the alignment of the editor.
        /// </summary>
        internal Alignment EditorAlignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        /// <summary>
        /// Gets or sets type of argument passed to Operation's Execute. Use null for 
        /// no argument.
        /// </summary>
        public Type ArgsType
        {
            get { return _argsType; }
            set
            {
                // Null is allowed and means no argument. Any other type must be GuiOperationArgs
                // or derive from it, or the setter throws and the old value stays.
                if (value != null && !typeof(GuiOperationArgs).IsAssignableFrom(value))
                {
                    throw new ArgumentException("ArgsType must be type of GuiOperationArgs.");
                }
                _argsType = value;
            }
        }
    }

}
