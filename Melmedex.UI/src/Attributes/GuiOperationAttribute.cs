using System;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// This attribute applies almost for all GUI operation.
    /// For any GUI operation, it could appear in user interface menu , toolbar or tree (Design Explorer etc).
    /// GUI operation name, interface image file name is given.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class GuiOperationAttribute : System.Attribute
    {
        string _entryName;
        string _imageName;
        Keys _shortcutKeys;
        bool _allowNestedOperations = false;
        string _localizationComment = null;
        GuiOpNestableOption _isNestableOperation = GuiOpNestableOption.Default;

        /// <summary>
        /// Constructor for GuiOperationAttribute
        /// </summary>
        /// <param name="entryName"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public GuiOperationAttribute(String entryName)
        {
            _entryName = entryName;
        }

        /// <summary>
        /// Entry Name that will appear in all UI components
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string EntryName
        {
            get { return _entryName; }
        }

        /// <summary>
        /// Image Name that will appear in all UI components
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }

        /// <summary>
        /// Keys that represent the shortcut key for this GUI operation
        /// </summary> 
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public Keys ShortcutKeys
        {
            get { return _shortcutKeys; }
            set { _shortcutKeys = value; }
        }

        /// <summary>
        /// Whether this operation can be used nested inside another operation
        /// </summary> 
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public bool AllowNestedOperations
        {
            get { return _allowNestedOperations; }
            set { _allowNestedOperations = value; }
        }

        /// <summary>
        /// Whether this operation is nestable operation.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public bool IsNestableOperation
        {
            get
            {
                switch (_isNestableOperation)
                {
                    case GuiOpNestableOption.AlwaysTrue:
                        return true;
                    case GuiOpNestableOption.AlwaysFalse:
                        return false;
                    case GuiOpNestableOption.Default:
                        // Default follows the current option value each time it is read, so the
                        // result can change while the program runs if that option changes.
                        return !OptionsHelper.DisableUIWithBackgroundTransaction;
                    case GuiOpNestableOption.AgainstDefault:
                        // AgainstDefault is the inverse of Default, so the two always give
                        // opposite answers for the same option value.
                        return OptionsHelper.DisableUIWithBackgroundTransaction;
                    default:
                        //invalid configuration, let's just use default.
                        return !OptionsHelper.DisableUIWithBackgroundTransaction;
                }
            }
            set 
            {
                // Setting the property pins the option to AlwaysTrue or AlwaysFalse; the Default
                // and AgainstDefault options can only come from the field's initial value.
                _isNestableOperation = (value ? GuiOpNestableOption.AlwaysTrue : GuiOpNestableOption.AlwaysFalse);
            }
        }

        /// <summary>
        /// Nestable option used internally, to allow the concept of defaults.
        /// </summary>
        internal GuiOpNestableOption NestableOperationOption
        {
            // Exposes the raw option so internal code can tell an explicit setting apart from
            // Default, which the bool property hides.
            get { return _isNestableOperation; }
        }

        /// <summary>
        /// Localization comment that will be used in the Add-In localization process. This information is only used at Add-In build process.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public string LocalizationComment
        {
            get { return _localizationComment; }
            set { _localizationComment = value; }
        }
    }
}
