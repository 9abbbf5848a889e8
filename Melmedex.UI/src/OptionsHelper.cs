/*
 * Holds the application's UI options in static fields. It also turns numbers, quantities and typed
 * property values into display and edit text, and turns user input back into invariant text.
 * Culture separators, significant digits and unit lists are fetched the first time they are needed
 * and cached until ReloadPreference refreshes them or Reset empties them. Most display formatting
 * writes invariant text first and then swaps '.' for the cached decimal separator, and the
 * ConvertInput methods reverse this. Dialog folders fall back to the project folder and are saved
 * and loaded with other settings through the registry methods. Many setters refresh views or clear
 * property-model caches when a value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using Melmedex.Core;
using Melmedex.Core.Addins;
using Melmedex.Core.Commands;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.Core.Preference.Commands;
using Melmedex.Core.Units;
using Melmedex.UI.Converter;
using Melmedex.UI.Standard;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.ReUsableWidgets;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.Utilities.Registry;

namespace Melmedex.UI
{
    /// <summary>
    /// This class provides utilities that allow to access some of the application wide properties, like doe the user wish to see Canonic
    /// values (SI base units, using common formatting).
    /// </summary>
    [Published]
    public class OptionsHelper
    {
        /// <summary>
        /// Chooses when a value summary is applied to parent properties. Its property setter
        /// refreshes Property views on change, and both the field initializer and Reset use
        /// CollapsiblePropertyOnly.
        /// </summary>
        internal enum ApplyValueSummaryForParentPropertyEnum
        {
            None,
            CollapsiblePropertyOnly,
            Always
        }
        /// <summary>
        /// -1 means the value has not been read yet. GetSignificantDigits fetches the preference on
        /// the first call, ReloadPreference overwrites it, and Reset puts -1 back so the next call
        /// fetches again.
        /// </summary>
        private static int _significantDigits = -1;
        private static bool _useOSNumericFormat = true;
        private static bool _showUndefinedAsBlank = true;

        /// <summary>
        /// Both converters receive the three replacement strings once, during type initialization.
        /// The properties below build those strings lazily. This works because the backing fields
        /// further down have no initializers, so nothing clears them after this line has run.
        /// Adding an initializer to those fields would reset them after the converters had already
        /// taken their values.
        /// </summary>
        private static readonly LocalizedToInvariantConverter LocalizedToInvariantConverterObject =
            new LocalizedToInvariantConverter(LocalizedToInvariantErrantCommaReplacementCharacter, LocalizedToInvariantErrantDotReplacementCharacter, InvariantToLocalizedErrantSemicolonReplacementCharacter);

        private static readonly InvariantToLocalizedConverter InvariantToLocalizedConverterObject =
            new InvariantToLocalizedConverter(LocalizedToInvariantErrantCommaReplacementCharacter, LocalizedToInvariantErrantDotReplacementCharacter, InvariantToLocalizedErrantSemicolonReplacementCharacter);

        // Cached character values
        private static string _localizedToInvariantErrantCommaReplacementCharacter;
        private static string _localizedToInvariantErrantDotReplacementCharacter;
        private static string _invariantToLocalizedErrantSemicolonReplacementCharacter;

        /// <summary>
        /// The private constructor blocks instances. Every member is static, so all state here is
        /// process-wide and shared by every caller.
        /// </summary>
        private OptionsHelper()
        {
        }

        /// <summary>
        /// On first read the byte pair is decoded with Encoding.Unicode (UTF-16 little-endian) into
        /// one character and stored in the backing field, so the decode runs only once. The string
        /// is the first of the three replacement arguments given to both expression converters.
        /// </summary>
        public static string LocalizedToInvariantErrantCommaReplacementCharacter
        {
            get
            {
                if (string.IsNullOrEmpty(_localizedToInvariantErrantCommaReplacementCharacter))
                {
                    byte[] bytes = new byte[] {191, 0};  // I'm using Inverted Question Mark as it should be an invalid
                    //character to use as a separator for expression parameter lists. It should be displayed consistently even if the font
                    //doesn't display this particular character properly.
                    _localizedToInvariantErrantCommaReplacementCharacter = Encoding.Unicode.GetString(bytes);
                }
                return _localizedToInvariantErrantCommaReplacementCharacter;
            }
        }

        /// <summary>
        /// Built and cached the same way as the comma replacement. It is the second replacement
        /// argument given to both converters.
        /// </summary>
        public static string LocalizedToInvariantErrantDotReplacementCharacter
        {
            get
            {
                if (string.IsNullOrEmpty(_localizedToInvariantErrantDotReplacementCharacter))
                {
                    byte[] bytes = new byte[] {63, 0};  // I'm using '?' as it should be an invalid character to use as a decimal separator
                    _localizedToInvariantErrantDotReplacementCharacter = Encoding.Unicode.GetString(bytes);
                }
                return _localizedToInvariantErrantDotReplacementCharacter;
            }
        }

        /// <summary>
        /// Built and cached the same way as the two properties above. It is the third replacement
        /// argument given to both converters.
        /// </summary>
        public static string InvariantToLocalizedErrantSemicolonReplacementCharacter
        {
            get
            {
                if (string.IsNullOrEmpty(_invariantToLocalizedErrantSemicolonReplacementCharacter))
                {
                    byte[] bytes = new byte[] {169, 0};  // I'm using Copyright Sign as it's a relatively valid, low-frequency character that could be used as an item separator.
                    _invariantToLocalizedErrantSemicolonReplacementCharacter = Encoding.Unicode.GetString(bytes);
                }
                return _invariantToLocalizedErrantSemicolonReplacementCharacter;
            }
        }

        /// <summary>
        /// An empty string means the value has not been looked up yet. The separator getters fill
        /// these fields on first call, and Reset empties them again.
        /// GetInvariantDisplayString(object, DataSpec) temporarily overwrites the decimal and list
        /// values.
        /// </summary>
        private static string _decimalSeparator = string.Empty;
        private static string _thousandsSeparator = string.Empty;
        private static string _listItemSeparator = string.Empty;

        /// <summary>
        /// Allows white space, a leading or trailing sign such as '5-', a decimal point and an
        /// exponent, but no digit grouping. The display paths that parse stored text add
        /// AllowThousands on top. The ConvertInput methods use this style as it is.
        /// </summary>
        public const NumberStyles UserInputNumberStyle =
            NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
            NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
            NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent;

        /// <summary>
        /// _latestDefaultPreferencePermanentFolder remembers the default folder passed to the last
        /// ResetProjectUIFolder, so GetProjectFileUIFolder can tell when the preference has
        /// changed. _useDialogFolder, set through UseDialogFolder, overrides the default permanent
        /// folder and stops LoadFromRegistry from restoring the per-dialog folders.
        /// </summary>
        private static string _latestDefaultPreferencePermanentFolder = null;
        private static string _projectFileUIFolder = null;
        private static string _useDialogFolder;

        /// <summary>
        /// Per-dialog folders. Each getter falls back to the project UI folder while its field is
        /// empty, then keeps that value until its setter changes it. All of them except the repair
        /// folder are written to and read back from the registry.
        /// </summary>
        private static string _scriptFileUIFolder;
        private static string _importUIFolder;
        private static string _exportUIFolder;
        private static string _restoreArchiveUIFolder;
        private static string _exportArchiveUIFolder;
        private static string _fileRepairFolder;

        /// <summary>
        /// Filter strings saved as numbered registry values. LoadFromRegistry appends to this list.
        /// The setter can replace it with another list or with null, and SaveToRegistry then skips
        /// the filters.
        /// </summary>
        private static List<string> _importTypeFilters = new List<string>();

        /// <summary>
        /// Optional hook that GetProjectUnit calls to map a quantity name or unit to the project's
        /// unit. If the hook returns null, GetProjectUnit falls back to the input string.
        /// </summary>
        public delegate string GetProjectUnitDelegate(IQueryContext context, string quantityTypeOrUnit);
        public static GetProjectUnitDelegate GetProjectUnitCallback = null;

        /// <summary>
        /// Optional hook that ProjectUnitSystemChanged invokes. When it is unset, the notification
        /// is silently dropped.
        /// </summary>
        public delegate void ProjectUnitSystemChangedDelegate();
        public static ProjectUnitSystemChangedDelegate ProjectUnitSystemChangedCallback = null;

        /// <summary>
        /// _useProjectUnit is only stored here and exposed through UseProjectUnit. _unitCandidates
        /// caches unit arrays by quantity name for GetQuantityUnits until ClearUnitCache empties
        /// it.
        /// </summary>
        private static bool _useProjectUnit = false;
        private static Dictionary<string, string[]> _unitCandidates = new Dictionary<string, string[]>();

        //first bool is ShowAlphaOption, second bool is ShowBetaOption
        private static bool _showAlphaOptions = false;
        /// <summary>
        /// _showBetaOptions is loaded from the ShowBetaOptions preference in ReloadPreference.
        /// BetaFeatures collects feature-name to choice pairs. UpdatePreferences hands them to
        /// Features.Current.SetUserChoices when there are any, and nothing in this class clears the
        /// dictionary.
        /// </summary>
        private static bool _showBetaOptions = false;
        public static readonly System.Collections.Generic.Dictionary<string, bool> BetaFeatures = new Dictionary<string, bool>();

        //ShowDevelopmentOptions is the interim of ShowBetaOption together
        //with the output of IsDevelopmentMode() in FW ApplicationConfiguration
        private static bool _showDevelopmentOptions = false;
        /// <summary>
        /// View flags with their starting values. Reset writes the same values back, and
        /// ReloadPreference also refreshes _allowTextOnToolbarButton from the ShowTextOnToolbars
        /// preference.
        /// </summary>
        private static bool _showParametersInPropertyView = true;
        private static bool _showTableHeaders = true;
        private static bool _showHeaderRowInPropertyView = true;
        private static bool _allowTextOnToolbarButton = true;

        // Default for "Do Not Show Again" dialogs' dialog results is stored here so it is applied
        // to any current and future instances of any dialogs with DoNotShowAgain ID.
        static private Dictionary<string, DialogResult> _doNotShowAgainDefault = new Dictionary<string, DialogResult>();

        /// <summary>
        /// Gets or sets whether numbers are formatted using the operating system numeric format
        /// </summary>
        public static bool UseSystemNumericFormat
        {
            get { return _useOSNumericFormat; }
            set
            {
                // Views are refreshed only when the value really changes. The flag picks the
                // culture used by the ConvertInput double and integer methods. It also gates
                // localization in ConvertInputExpressionValueString and in the expression branch
                // of GetDisplayString. It does not touch the cached separators.
                if (_useOSNumericFormat != value)
                {
                    _useOSNumericFormat = value;
                    ViewHelper.RefreshView(null);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether undefined values are shown as blank
        /// </summary>
        public static bool ShowUndefinedAsBlank
        {
            get { return _showUndefinedAsBlank; }
            set
            {
                // Uses the same change-only refresh as UseSystemNumericFormat. Within this class
                // the flag is only stored and returned.
                if (_showUndefinedAsBlank != value)
                {
                    _showUndefinedAsBlank = value;
                    ViewHelper.RefreshView(null);
                }
            }
        }

        /// <summary>
        /// Gets the decimal separator of the current culture
        /// </summary>
        internal static string GetDecimalSeparator()
        {
            //Because it's so frequently called, this point was heavily profiled for performance (it can be in the millions of calls in a second).
            if (_decimalSeparator == string.Empty)
            {
                // The culture lookup runs only while the cache is empty. A culture change after
                // the first call is therefore not seen until Reset empties the field.
                _decimalSeparator = CultureUtilities.GetDecimalSeparator(false);
            }
            return _decimalSeparator;
        }

        private static string GetThousandsSeparator(IQueryContext context)
        {
            if (_thousandsSeparator == string.Empty)
            {
                // Cached after the first lookup, like the decimal separator. Every character with
                // code 160 in the returned group separator is replaced by the character with code
                // 32 before the value is stored.
                _thousandsSeparator = CultureUtilities.GetDigitGroupSeparator(false);
                _thousandsSeparator = _thousandsSeparator.Replace(Convert.ToChar(160), Convert.ToChar(32));
            }

            return _thousandsSeparator;
        }

        internal static string GetListItemSeparator()
        {
            if (_listItemSeparator == string.Empty)
            {
                // The list separator comes from the decimal separator, not from the culture. A '.'
                // decimal gives ',' and anything else gives ';'. So a culture with a ',' decimal
                // shows lists as '1,5; 2,5'. The result is cached and used by list display and
                // list input conversion.
                if (GetDecimalSeparator() == ".")
                {
                    _listItemSeparator = ",";
                }
                else
                {
                    _listItemSeparator = ";";
                }
            }

            return _listItemSeparator;
        }

        /// <summary>
        /// This method adds the appropriate "BETA" or "DEV" string to the translatedText
        /// and returns a string appropriate for that locale
        /// </summary>
        public static string AddTextForFeatureLevel(string translatedText, string featureName)
        {
            // A null or empty feature name skips the feature lookup. Otherwise the tag for the
            // feature's level is appended after one space, so 'Export' on a Beta feature becomes
            // 'Export (Beta)' before translation. An empty tag, or text that already ends with the
            // tag, is returned unchanged, so a second call does not double the tag.
            if (string.IsNullOrEmpty(featureName))
            {
                return translatedText;
            }

            string stringToAdd = GetFeatureLevelString(Features.Current.GetFeatureState(featureName).Level);

            if (string.IsNullOrEmpty(stringToAdd) || translatedText.EndsWith(stringToAdd))
            {
                return translatedText;
            }
            return String.Format("{0} {1}", translatedText, stringToAdd);
        }

        /// <summary>
        /// This method returns the appropriate "BETA" or "DEV" string for the current locale
        /// </summary>
        /// <returns>
        /// Will return the full translated BETA/DEV strings for the beta and dev levels.
        /// will return an empty string for all other levels.
        /// </returns>
        public static string GetFeatureLevelString(FeatureLevel featureLevel)
        {
            // Only Beta and Development get a tag. Every other level gives an empty string, which
            // AddTextForFeatureLevel treats as nothing to add. Unlike BetaLabel, these tags have
            // no leading space.
            switch (featureLevel)
            {
                case FeatureLevel.Beta:
                    return Message.Format("(Beta)");
                case FeatureLevel.Development:
                    return Message.Format("(Dev)");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get the # of significant digits that the user has selected to display
        /// </summary>
        public static int GetSignificantDigits()
        {
            // On the first call, or after Reset, the value is fetched through the
            // 'Project.GetPreferenceValue' command into an output holder. It is then unboxed with
            // a cast that throws if the stored value is not an int. After that the cached number
            // is returned until ReloadPreference replaces it. The number becomes the precision of
            // a 'G' format, so 4 gives 'G4'.
            if (_significantDigits == -1)
            {
                IQueryContext context = UIManager.SafeQueryContext;
                Output<object> sd = new Output<object>();
                context.InvokeAsync("Project.GetPreferenceValue", "Name", "NumberOfSignificantDigits", "Value", sd);
                _significantDigits = (int)sd.Get();
            }
            return _significantDigits;
        }

        /// <summary>
        /// Gets the default folder for permanent files
        /// </summary>
        [Published]
        public static string GetDefaultFolderForPermanentFiles()
        {
            // Passes UIManager.SafeQueryContext to the private overload, which decides the folder.
            return GetDefaultFolderForPermanentFiles(UIManager.SafeQueryContext);
        }
        private static string GetDefaultFolderForPermanentFiles(IQueryContext context)
        {
            // Order of precedence: a folder set through UseDialogFolder wins. Next comes the
            // auto-detected folder when the auto-determine preference is on. Last is the project's
            // permanent-files folder preference.
            if (!string.IsNullOrEmpty(_useDialogFolder))
            {
                return _useDialogFolder;
            }

            if (context.QueryPreferences.GetAutoDeterminePermanentFilesFolder())
            {
                return ApplicationConfiguration.DefaultConfiguration.AutoDetectedInitialFolder;
            }

            return context.QueryPreferences.GetProjectPermanentFilesFolder();
        }

        public static void UseDialogFolder(string folder)
        {
            // Passing null or empty removes the override, so the preference-based folders apply
            // again. While a non-empty folder is set, LoadFromRegistry keeps the in-memory dialog
            // folders instead of reading the saved ones.
            _useDialogFolder = folder;
        }

        /// <summary>
        /// Gets string of the float with Significant Digits preference
        /// </summary>
        [Published]
        public static string GetDisplayString(float value)
        {
            // Invariant formatting writes '.' and no group separators, so swapping each '.' for
            // the decimal separator localizes the text. With 4 digits and a ',' separator,
            // 3.14159f gives '3.142' and then '3,142'. Exponent forms such as '1.235E+05' are
            // converted the same way.
            return value.ToString("G" + GetSignificantDigits(), CultureInfo.InvariantCulture).Replace(".", GetDecimalSeparator());
        }

        /// <summary>
        /// Gets string of the int with Significant Digits preference
        /// </summary>
        [Published]
        public static string GetDisplayString(int value)
        {
            // When the precision of 'G' is smaller than the number of digits, the output switches
            // to exponent notation. With 4 digits, 123456 becomes '1.235E+05'. The text is
            // returned in invariant form.
            return value.ToString("G" + GetSignificantDigits(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets string of the float without Significant Digits preference applied
        /// </summary>
        public static string GetEditString(float value)
        {
            // 'R' gives round-trip text, so parsing it back yields the same float. The
            // significant-digits preference is ignored so editing never drops digits. For example
            // 0.1f gives '0.1', shown as '0,1' with a ',' separator.
            return value.ToString("R", CultureInfo.InvariantCulture).Replace(".", GetDecimalSeparator());
        }

        /// <summary>
        /// Gets invariant formatted string of the double with Significant Digits preference (Do not use this method for
        /// editable fields).
        /// </summary>
        [Published]
        public static string GetInvariantDisplayString(double value)
        {
            // Stays in invariant form so the text can be parsed back or stored.
            // GetDisplayString(double) builds on it by swapping in the decimal separator.
            return value.ToString("G" + GetSignificantDigits(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets localized formatted string of the double with Significant Digits preference
        /// </summary>
        [Published]
        public static string GetDisplayString(double value)
        {
            // Example with 4 digits and a ',' separator: 0.012345 becomes '0.01235' and then
            // '0,01235'.
            return GetInvariantDisplayString(value).Replace(".", GetDecimalSeparator());
        }

        /// <summary>
        /// Gets string of the double without Significant Digits preference applied
        /// </summary>
        public static string GetEditString(double value)
        {
            // Same round-trip formatting as the float overload, so 1.0/3 keeps all its digits
            // instead of being cut to the preference.
            return value.ToString("R", CultureInfo.InvariantCulture).Replace(".", GetDecimalSeparator());
        }
        /// <summary>
        /// Gets invariant formatted string of the double with the default unit system, with Significant Digits preference
        /// </summary>
        public static string GetInvariantDisplayString(Quantity quantity)
        {
            double value = quantity.Value;
            string unit = quantity.Unit;
            string displayString = null;
            // A null or empty unit gives the bare number. Otherwise the unit is appended in
            // brackets after a space, so 9.81 with unit 'm/s^2' and 3 digits gives '9.81 [m/s^2]'.
            if (string.IsNullOrEmpty(unit))
            {
                displayString = value.ToString("G" + GetSignificantDigits(), CultureInfo.InvariantCulture);
            }
            else
            {
                displayString = value.ToString("G" + GetSignificantDigits(), CultureInfo.InvariantCulture) + " [" + unit + "]";
            }

            return displayString;
        }

        /// <summary>
        /// Gets localized formatted string of the double with the default unit system, with Significant Digits preference
        /// </summary>
        [Published]
        public static string GetDisplayString(Quantity quantity)
        {
            // Localizes the invariant text from the overload above by replacing '.' with the
            // cached decimal separator.
            return GetInvariantDisplayString(quantity).Replace(".", GetDecimalSeparator());
        }

        /// <summary>
        /// GetDisplayString using the DataSpec spec
        /// </summary>
        public static string GetInvariantDisplayString(object value, DataSpec spec)
        {
            // Calling the getters instead of reading the fields fills the caches first. That way
            // the values saved here, and restored afterwards, are the culture separators.
            string saveDecimal = GetDecimalSeparator();
            string saveListSeparator = GetListItemSeparator();
            // The shared static separators are overridden for the whole call, so any other
            // formatting that runs at the same time also sees "." and ",". The saved values are
            // put back even if GetDisplayString throws.
            _decimalSeparator = ".";
            _listItemSeparator = ",";
            try
            {
                return GetDisplayString(value, spec);
            }
            finally
            {
                _decimalSeparator = saveDecimal;
                _listItemSeparator = saveListSeparator;
            }
        }

        /// <summary>
        /// GetDisplayString using the DataSpec spec
        /// </summary>
        [Published]
        public static string GetDisplayString(object value, DataSpec spec)
        {
            // Dispatches on the spec's runtime type in a fixed order, so a spec that matches
            // several tests takes the first branch. Each numeric branch accepts either a string,
            // parsed as invariant text with thousands allowed, or the boxed number itself. Text
            // that cannot be parsed gives an empty string. A branch that leaves retVal null ends
            // as 'Error'.
            string retVal = null;

            if (spec is IntegerSpec<int>)
            {
                if (value is string)
                {
                    int i;
                    // Parsing is invariant, so '1,234' reads as 1234 because AllowThousands is
                    // added. The number is then reformatted with the significant-digits
                    // preference.
                    if (!Int32.TryParse(value as string, UserInputNumberStyle | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out i))
                    {
                        retVal = String.Empty;
                    }
                    else
                    {
                        retVal = OptionsHelper.GetDisplayString(i);
                    }
                }
                else if (value is int)
                {
                    retVal = OptionsHelper.GetDisplayString((int)value);
                }
                else if (value == spec.Default)
                {
                    // == on two object operands compares references. So the quoted 'default' text
                    // appears only for the very object held in spec.Default, which includes a null
                    // value when Default is null.
                    retVal = Message.Format("\"default\"");
                }
                else
                {
                    retVal = Message.Format("Invalid property type - expected integer");
                }
            }
            else if (spec is RealSpec<float>)
            {
                // Follows the same pattern as the integer branch, using float parsing and the
                // float display overload.
                if (value is string)
                {
                    float f;
                    if (!float.TryParse(value as string, UserInputNumberStyle | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f))
                    {
                        retVal = String.Empty;
                    }
                    else
                    {
                        retVal = OptionsHelper.GetDisplayString(f);
                    }
                }
                else if (value is float)
                {
                    retVal = OptionsHelper.GetDisplayString((float)value);
                }
                else if (value == spec.Default)
                {
                    retVal = Message.Format("\"default\"");
                }
                else
                {
                    retVal = Message.Format("Invalid property type - expected float or string");
                }
            }
            else if (spec is RealSpec<double>)
            {
                // Follows the same pattern again for doubles, so the output carries the double
                // overload's separator swap.
                if (value is string)
                {
                    double d;
                    if (!double.TryParse(value as string, UserInputNumberStyle | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
                    {
                        retVal = String.Empty;
                    }
                    else
                    {
                        retVal = OptionsHelper.GetDisplayString(d);
                    }
                }
                else if (value is double)
                {
                    retVal = OptionsHelper.GetDisplayString((double)value);
                }
                else if (value == spec.Default)
                {
                    retVal = Message.Format("\"default\"");
                }
                else
                {
                    retVal = Message.Format("Invalid property type - expected double or string");
                }
            }
            else if (spec is QuantitySpec)
            {
                // Strings become a Quantity through its string constructor before formatting. Bare
                // floats and doubles are shown without a unit. Any other value type leaves retVal
                // null, so the method returns 'Error'.
                if (value is Quantity)
                {
                    retVal = OptionsHelper.GetDisplayString(value as Quantity);
                }
                else if (value is string)
                {
                    retVal = OptionsHelper.GetDisplayString(new Quantity(value as string));
                }
                else if (value is float)
                {
                    retVal = OptionsHelper.GetDisplayString((float)value);
                }
                else if (value is double)
                {
                    retVal = OptionsHelper.GetDisplayString((double)value);
                }
            }
            else if (spec is ParameterExpressionSpec)
            {
                // If a display spec is present, the value is formatted recursively with it. If
                // that throws, a string value is returned as it is and any other value gives null.
                // These early returns skip the 'Error' fallback at the end.
                DataSpec displaySpec = (spec as ParameterExpressionSpec).DisplaySpec;
                if (displaySpec != null)
                {
                    try
                    {
                        return OptionsHelper.GetDisplayString(value, displaySpec);
                    }
                    catch
                    {
                        return value as string;
                    }
                }

                retVal = value as string; //keep it simple until I decide to do localization of the expression
                // Localization happens only for string values, a non-invariant current culture and
                // the OS numeric format option. Commas become ';' before dots become the
                // separator, because the reverse order would turn the new decimal commas into ';'
                // too. With a ',' separator, 'max(1.5, 2)' becomes 'max(1.5; 2)' and then
                // 'max(1,5; 2)'. A non-string value returns null here.
                if (retVal != null
                    && System.Globalization.CultureInfo.CurrentCulture != System.Globalization.CultureInfo.InvariantCulture
                    && OptionsHelper.UseSystemNumericFormat)
                {
                    string decimalPoint = OptionsHelper.GetDecimalSeparator();
                    if (decimalPoint != ".")
                    {
                        if (decimalPoint == ",")
                        {
                            retVal = retVal.Replace(',', ';');
                        }
                        retVal = retVal.Replace(".", decimalPoint);
                    }
                }
                return retVal;
            }
            else if (spec is IListSpecProperties)
            {
                // Elements are formatted with the list spec's ElementSpec and joined with the list
                // separator plus a space. An empty list gives an empty string, not 'Error'.
                retVal = String.Empty;
                string listSep = GetListItemSeparator() + " ";
                if (value is string)
                {
                    //Not sure I like this, but we'll see...
                    string[] items = (value as string).Split(new char[] { ',' });
                    // String input is split on ',' and a leading '[' and trailing ']' are removed
                    // from each piece. So '[1,2,3]' yields '1', '2' and '3', which display as '1,
                    // 2, 3' when the decimal separator is '.'.
                    foreach (string item in items)
                    {
                        string curItem = item;
                        if (curItem.StartsWith("["))
                        {
                            curItem = curItem.Remove(0, 1);
                        }
                        if (curItem.EndsWith("]"))
                        {
                            curItem = curItem.Remove(curItem.Length - 1);
                        }
                        // A separator is added only once retVal holds text. Leading elements that
                        // format as empty therefore produce no leading separator: pieces '' and
                        // '2' give '2'.
                        if (!string.IsNullOrEmpty(retVal))
                        {
                            retVal += listSep;
                        }
                        retVal += OptionsHelper.GetDisplayString(curItem, (spec as IListSpecProperties).ElementSpec);
                    }
                }
                else if (value is System.Collections.IList)
                {
                    foreach (object item in (value as System.Collections.IList))
                    {
                        if (!string.IsNullOrEmpty(retVal))
                        {
                            retVal += listSep;
                        }
                        retVal += OptionsHelper.GetDisplayString(item, (spec as IListSpecProperties).ElementSpec);
                    }
                }
            }
            else
            {
                // Any other spec formats through spec.ConvertToString with
                // UIManager.SafeQueryContext, and strings pass through unchanged. The catch can
                // only be reached from the conversion, where the value is not a string, so a
                // failed conversion returns null.
                IQueryContext context = UIManager.SafeQueryContext;
                try
                {
                    if (value is string)
                    {
                        retVal = value as string;
                    }
                    else
                    {
                        retVal = spec.ConvertToString(value, context);
                    }
                }
                catch
                {
                    return value as string;
                }
            }

            // Null here means no branch produced text, for example a Quantity spec given an int,
            // or ConvertToString returning null.
            if (retVal == null)
            {
                retVal = "Error";
            }

            return retVal;
        }

        /// <summary>
        /// Converts a user input double value string into an invariant round-trip string.
        /// </summary>
        public static string ConvertInputDoubleValueString(string value)
        {
            // Empty input gives empty output, not zero. UseSystemNumericFormat chooses the culture
            // used to read the text, and the result is invariant round-trip text. Under a ','
            // culture with the option on, '1,5' becomes 1.5 and then '1.5'.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            double back = 0;
            if (OptionsHelper.UseSystemNumericFormat)
            {
                back = MelvirenConvert.ConvertStringToDouble(value, CultureInfo.CurrentCulture);
            }
            else
            {
                back = MelvirenConvert.ConvertStringToDouble(value, CultureInfo.InvariantCulture);
            }
            return back.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string ConvertInputIntegerValueString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // Int32.Parse throws on text it cannot read, and the exception reaches the caller.
            // Because the style allows a decimal point and an exponent, '1e3' reads as 1000 and
            // '5.0' as 5, while a non-zero fraction such as '5.5' fails. The result is invariant
            // digits.
            int back = 0;
            if (OptionsHelper.UseSystemNumericFormat)
            {
                back = Int32.Parse(value, UserInputNumberStyle, CultureInfo.CurrentCulture);
            }
            else
            {
                back = Int32.Parse(value, UserInputNumberStyle, CultureInfo.InvariantCulture);
            }
            return back.ToString(CultureInfo.InvariantCulture);
        }

        public static string ConvertInputExpressionValueString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // Text is converted only under a non-invariant current culture with the OS format
            // option on. Otherwise it is returned as typed. With a separator other than '.', any
            // '.' is rejected before the separator is mapped to '.'. Then every ';' becomes ',',
            // even when the separator is '.'. With ',': 'max(1,5; 2)' becomes 'max(1.5; 2)' and
            // then 'max(1.5, 2)', reversing the display path.
            if (System.Globalization.CultureInfo.CurrentCulture != System.Globalization.CultureInfo.InvariantCulture
                && OptionsHelper.UseSystemNumericFormat)
            {
                if (GetDecimalSeparator() != ".")
                {
                    if (value.IndexOf('.') >= 0)
                    {
                        //First check if local is the same as the user input. This is a good check to let programmers know if
                        //they need to convert because the numeric separator might be different
                        throw new UserReadableFailureException(Message.Format("Please enter a value with the appropriate decimal separator (\"{0}\").", GetDecimalSeparator()));
                    }
                    value = value.Replace(GetDecimalSeparator(), ".");
                }
                value = value.Replace(';', ',');
            }
            return value;
        }

        /// <summary>
        /// Converts a user input list of integers into an invariant comma separated string.
        /// </summary>
        public static string ConvertInputListOfIntegers(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            //First convert any list separator into comma
            value = value.Replace(GetListItemSeparator()[0],',');
            string[] splitItems = value.Split(new char[] { ',' });
            //Make sure each one is correct, don't trap exception here... doesn't hurt as is...
            string back = string.Empty;
            foreach (string item in splitItems)
            {
                if (back != string.Empty)
                {
                    back += ", ";
                }
                back += ConvertInputIntegerValueString(item);
            }
            return back;
        }

        public static string ConvertInputListOfDoubles(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            //First convert any decimal separator into dot, and
            //any list separator into comma
            value = value.Replace(GetDecimalSeparator()[0], '.');
            value = value.Replace(GetListItemSeparator()[0], ',');
            // Each piece is then parsed as invariant text, since "." was already put in.
            string[] splitItems = value.Split(new char[] { ',' });
            //Make sure each one is correct, don't trap exception here... doesn't hurt as is...
            string back = string.Empty;
            foreach (string item in splitItems)
            {
                if (back != string.Empty)
                {
                    //Not using List separator here is right, in .NET Doublelist will be converted to string with comma ',' as list separator.
                    back += ", ";
                }
                // Empty pieces add empty text, and a separator is added only once back has
                // content. So under a '.' culture '1,,2' gives '1, , 2', while ',1' gives '1'.
                back += string.IsNullOrEmpty(item) ? string.Empty : MelvirenConvert.ConvertStringToDouble(item, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            }
            return back;
        }

        /// <summary>
        /// Converts a user input object into its string representation.
        /// </summary>
        public static string ConvertInputObjectToString(object obj)
        {
            // Checks run in order. Strings come first, so a string is never treated as a character
            // sequence. Floats and doubles get 'R' text with no provider, so the current culture's
            // format applies. Other IConvertible values go through Convert.ChangeType with
            // invariant culture. Remaining enumerables are rendered recursively in brackets: a
            // list holding the int array {1, 2} gives '[[1, 2]]', and an empty sequence gives
            // '[]'.
            if (obj == null)
            {
                return null;
            }
            if (obj is string)
            {
                return (string)obj;
            }
            else if (obj is float)
            {
                return ((float)obj).ToString("R");
            }
            else if (obj is double)
            {
                return ((double)obj).ToString("R");
            }
            else if (obj is IConvertible)
            {
                return (string)Convert.ChangeType(obj, typeof(string), CultureInfo.InvariantCulture);
            }
            else if (obj is System.Collections.IEnumerable)
            {
                string back = null;
                foreach (Object subObj in (obj as System.Collections.IEnumerable))
                {
                    if (!string.IsNullOrEmpty(back))
                    {
                        back += ", ";
                    }
                    back += ConvertInputObjectToString(subObj);
                }
                return "[" + back + "]";
            }
            return obj.ToString();
        }

        /// <summary>
        /// Converts an object into its invariant string representation.
        /// </summary>
        public static string ConvertObjectToString(object obj)
        {
            // Uses the same type order as ConvertInputObjectToString, but floats and doubles use
            // invariant culture. It has no enumerable handling, so a collection falls through to
            // its own ToString.
            if (obj == null)
            {
                return null;
            }
            if (obj is string)
            {
                return (string)obj;
            }
            else if (obj is float)
            {
                return ((float)obj).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (obj is double)
            {
                return ((double)obj).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (obj is IConvertible)
            {
                return (string)Convert.ChangeType(obj, typeof(string), CultureInfo.InvariantCulture);
            }

            return obj.ToString();
        }

        /// <summary>
        /// Gets the project files UI folder
        /// </summary>
        public static string GetProjectFileUIFolder()
        {
            // Uses the kernel's RootCommandContext rather than UIManager.SafeQueryContext.
            return GetProjectFileUIFolder(UIManager.Instance.Kernel.RootCommandContext);
        }
        public static string GetProjectFileUIFolder(IQueryContext context)
        {
            // The cached folder is replaced by the default permanent folder in three cases: there
            // is no project, nothing is cached yet, or the default changed since the last reset
            // while the project has no file. The null-project test comes first, so the FileManager
            // access never runs on a null project. If the default is empty, ResetProjectUIFolder
            // does nothing and the old value, possibly null, is returned.
            string defaultProjectFolder = GetDefaultFolderForPermanentFiles(context);
            if ((context.Project == null) ||
                string.IsNullOrEmpty(_projectFileUIFolder)
                || (LatestDefaultPreferencePermanentFolder != defaultProjectFolder && context.Project.FileManager.GetProjectFile() == null))
            {
                ResetProjectUIFolder(defaultProjectFolder);
            }
            return _projectFileUIFolder;
        }

        /// <summary>
        /// Sets the project files UI folder.
        /// </summary>
        public static void SetProjectFileUIFolder(string folder)
        {
            // LatestDefaultPreferencePermanentFolder is left as it is. So a later change of the
            // default preference still replaces this folder while the project has no file.
            _projectFileUIFolder = folder;
        }

        /// <summary>
        /// Reset the project files UI folder to the given default folder if it is not empty.
        /// </summary>
        public static void ResetProjectUIFolder(string defaultProjectFolder)
        {
            // An empty default leaves both fields unchanged. Otherwise the folder and the
            // remembered default move together, which is how GetProjectFileUIFolder detects the
            // next change of the preference.
            if (string.IsNullOrEmpty(defaultProjectFolder))
            {
                return;
            }
            _projectFileUIFolder = defaultProjectFolder;
            _latestDefaultPreferencePermanentFolder = defaultProjectFolder;
        }

        /// <summary>
        /// Converts Expression from Localized to Invariant
        /// </summary>
        public static string ConvertExpressionFromLocalizedToInvariant(string localized)
        {
            // Delegates to the converter built during type initialization. The Helper variant
            // below passes an explicit decimal separator instead of the converter's own choice.
            return LocalizedToInvariantConverterObject.Convert(localized);
        }
        internal static string ConvertExpressionFromLocalizedToInvariantHelper(string localized, string decimalSeparator)
        {
            return LocalizedToInvariantConverterObject.Convert(localized, decimalSeparator);
        }

        /// <summary>
        /// Converts Expression from Invariant to Localized
        /// </summary>
        public static string ConvertExpressionFromInvariantToLocalized(string invariant)
        {
            // The reverse direction uses its own converter, built with the same three replacement
            // strings.
            return InvariantToLocalizedConverterObject.Convert(invariant);
        }
        internal static string ConvertExpressionFromInvariantToLocalizedHelper(string invariant, string decimalSeparator)
        {
            return InvariantToLocalizedConverterObject.Convert(invariant, decimalSeparator);
        }

        /// <summary>
        /// Gets the last project folder from the application preferences
        /// </summary>
        public static string LatestDefaultPreferencePermanentFolder
        {
            get { return _latestDefaultPreferencePermanentFolder; }
        }

        /// <summary>
        /// Gets the script files UI folder
        /// </summary>
        public static string GetScriptFileUIFolder()
        {
            // Unlike the other dialog folders, this one is also re-derived when its directory no
            // longer exists on disk. It then follows the project UI folder.
            if (string.IsNullOrEmpty(_scriptFileUIFolder) || !Directory.Exists(_scriptFileUIFolder))
            {
                _scriptFileUIFolder = GetProjectFileUIFolder();
            }
            return _scriptFileUIFolder;
        }

        /// <summary>
        /// Sets the script files UI folder.
        /// </summary>
        public static void SetScriptFileUIFolder(string folder)
        {
            _scriptFileUIFolder = folder;
        }

        /// <summary>
        /// Gets the import files UI folder
        /// </summary>
        [Published]
        public static string GetImportUIFolder()
        {
            return GetImportUIFolder(UIManager.Instance.Kernel.RootCommandContext);
        }
        public static string GetImportUIFolder(IQueryContext context)
        {
            // Falls back to the project UI folder only while the field is empty. After that the
            // first derived folder stays, even if the project folder changes, until
            // SetImportUIFolder replaces it.
            if (string.IsNullOrEmpty(_importUIFolder))
            {
                _importUIFolder = GetProjectFileUIFolder(context);
            }
            return _importUIFolder;
        }

        /// <summary>
        /// Sets the import files UI folder.
        /// </summary>
        [Published]
        public static void SetImportUIFolder(string folderPath)
        {
            _importUIFolder = folderPath;
        }

        /// <summary>
        /// Exposes the live list, not a copy, so whatever callers put in it is what SaveToRegistry
        /// writes.
        /// </summary>
        public static List<string> ImportTypeFilters
        {
            get { return _importTypeFilters; }
            set { _importTypeFilters = value; }
        }

        /// <summary>
        /// Gets the export files UI folder.
        /// </summary>
        [Published]
        public static string GetExportUIFolder()
        {
            // Uses the same fallback as the import folder: taken from the project UI folder once,
            // then kept. The restore and export archive folders below work the same way.
            if (string.IsNullOrEmpty(_exportUIFolder))
            {
                _exportUIFolder = GetProjectFileUIFolder();
            }
            return _exportUIFolder;
        }

        /// <summary>
        /// Sets the export files UI folder.
        /// </summary>
        [Published]
        public static void SetExportUIFolder(string folder)
        {
            _exportUIFolder = folder;
        }

        /// <summary>
        /// Gets the restore files UI folder.
        /// </summary>
        public static string GetRestoreArchiveFolder()
        {
            if (string.IsNullOrEmpty(_restoreArchiveUIFolder))
            {
                _restoreArchiveUIFolder = GetProjectFileUIFolder();
            }
            return _restoreArchiveUIFolder;
        }

        /// <summary>
        /// Sets the restore files UI folder.
        /// </summary>
        public static void SetRestoreArchiveFolder(string folder)
        {
            _restoreArchiveUIFolder = folder;
        }

        /// <summary>
        /// Gets the export archive files UI folder.
        /// </summary>
        public static string GetExportArchiveFolder()
        {
            if (string.IsNullOrEmpty(_exportArchiveUIFolder))
            {
                _exportArchiveUIFolder = GetProjectFileUIFolder();
            }
            return _exportArchiveUIFolder;
        }

        /// <summary>
        /// Sets the export archive files UI folder.
        /// </summary>
        public static void SetExportArchiveFolder(string folderPath)
        {
            _exportArchiveUIFolder = folderPath;
        }


        /// <summary>
        /// Gets the files UI folder for repair
        /// </summary>
        public static string GetFileRepairFolder()
        {
            // Follows the same fallback, but the registry methods never write or read it, so it
            // starts empty in every session.
            if (string.IsNullOrEmpty(_fileRepairFolder))
            {
                _fileRepairFolder = GetProjectFileUIFolder();
            }
            return _fileRepairFolder;
        }

        /// <summary>
        /// Sets the files UI folder for repair
        /// </summary>
        public static void SetFileRepairFolder(string folder)
        {
            _fileRepairFolder = folder;
        }

        /// <summary>
        /// Determines whether the UI should take the "Use Project Unit System" into account to determine what units are allowed
        /// </summary>
        [Published]
        public static bool UseProjectUnit
        {
            get { return _useProjectUnit; }
            set { _useProjectUnit = value; }
        }

        /// <summary>
        /// Calls the Project Unit System changed callback
        /// </summary>
        internal static void ProjectUnitSystemChanged()
        {
            // Only forwards the notification. Cached unit lists are not cleared here;
            // ClearUnitCache does that.
            if (ProjectUnitSystemChangedCallback != null)
            {
                ProjectUnitSystemChangedCallback();
            }
        }

        /// <summary>
        /// Obtains the project unit from the quantity name it's given.
        /// </summary>
        /// <param name="quantityTypeOrUnit">The quantity name to use to determine which unit we want.</param>
        [Published]
        public static string GetProjectUnit(string quantityTypeOrUnit)
        {
            // The argument may be a quantity name or a unit. 'Dimensionless' maps to no unit. With
            // a callback, its answer wins and null falls back to the input. Without one, a valid
            // quantity name gives an empty string, and anything else is taken as a unit and
            // returned unchanged.
            if (quantityTypeOrUnit == "Dimensionless")
            {
                return string.Empty;
            }
            if (GetProjectUnitCallback != null)
            {
                IQueryContext context = UIManager.SafeQueryContext;
                string result = GetProjectUnitCallback(context, quantityTypeOrUnit);
                if (result == null)
                {
                    return quantityTypeOrUnit;
                }
                return result;
            }

            return UnitsManager.IsValidQuantityName(quantityTypeOrUnit) ? string.Empty : quantityTypeOrUnit;
        }

        /// <summary>
        /// Obtains the different units we can use for a given quantity. Order is by no means assured.
        /// </summary>
        /// <param name="quantity">The name of the quantity we want the units for.</param>
        [Published]
        public static ReadOnlyCollection<string> GetQuantityUnits(string quantity)
        {
            // Null or empty gives an empty collection. The cache is checked before validation, and
            // only names that pass validation are ever stored, so a repeat call skips
            // UnitsManager. An invalid name throws ArgumentException on every call.
            if (string.IsNullOrEmpty(quantity))
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<String>(new List<String>());
            }
            if (_unitCandidates.ContainsKey(quantity))
            {
                return ListOperations.GetReadOnlyCollection(_unitCandidates[quantity]);  //Clone it -- including this cache in your function change if you remove it and if you are not sure the return type won't be changeed AND exposed
            }

            if (!UnitsManager.IsValidQuantityName(quantity))
            {
                throw new ArgumentException(SystemMessage.Format("Cannot determine valid unit list with a non-quantity {0}", quantity));
            }
            ReadOnlyCollection<string> result = UnitsManager.GetQuantityUnits(quantity);
            _unitCandidates[quantity] = ListOperations.GetArray(result);//Clone it -- including this cache in your function change if you remove it and if you are not sure the return type won't be changeed AND exposed
            return result;
        }

        /// <summary>
        /// Empties the per-quantity cache, so the next GetQuantityUnits call asks UnitsManager
        /// again.
        /// </summary>
        internal static void ClearUnitCache()
        {
            _unitCandidates.Clear();
        }

        /// <summary>
        /// Gets the ShowAlphaOptions
        /// </summary>
        [Published]
        public static bool ShowAlphaOptions
        {
            // Set in ReloadPreference from whether an environment variable is non-empty. That
            // check runs on every reload, whatever preference name is passed.
            get { return _showAlphaOptions;  }
        }

        /// <summary>
        /// Gets the ShowBetaOptions
        /// </summary>
        [Published]
        public static bool ShowBetaOptions
        {
            get { return _showBetaOptions; }
        }

        /// <summary>
        /// A pending beta-options choice, where null means nothing is pending. UpdatePreferences
        /// writes and saves it when it has a value, and ReloadPreference later copies the stored
        /// preference into _showBetaOptions.
        /// </summary>
        private static bool? _showBetaOptionsInternal = null;
        internal static bool? ShowBetaOptionsInternal
        {
            get { return _showBetaOptionsInternal; }
            set { _showBetaOptionsInternal = value; }
        }

        /// <summary>
        /// Gets the beta Label
        /// </summary>
        public static String BetaLabel
        {
            get
            {
                // Has a leading space so it can be appended directly to a caption.
                return Message.Format(" (Beta)");
            }
        }

        /// <summary>
        /// Gets the ShowDevelopmentOptions
        /// </summary>
        internal static bool ShowDevelopmentOptions
        {
            // True only when beta options are on and the configuration enables development
            // functionality. ReloadPreference combines the two.
            get { return _showDevelopmentOptions; }
        }

        /// <summary>
        /// Gets the ShowParametersInPropertyView Preference
        /// </summary>
        internal static Boolean ShowParametersInPropertyView
        {
            get { return _showParametersInPropertyView; }
            set { _showParametersInPropertyView = value; }
        }

        /// <summary>
        /// Gets the ShowTableHeaders Preference
        /// </summary>
        internal static Boolean ShowTableHeaders
        {
            get { return _showTableHeaders; }
            set { _showTableHeaders = value; }
        }

        /// <summary>
        /// Gets the ShowHeaderRowInPropertyView Preference
        /// </summary>
        internal static Boolean ShowHeaderRowInPropertyView
        {
            get { return _showHeaderRowInPropertyView; }
            set { _showHeaderRowInPropertyView = value; }
        }

        /// <summary>
        /// Gets the AllowTextOnToolbarButton Preference
        /// </summary>
        internal static Boolean AllowTextOnToolbarButton
        {
            get { return _allowTextOnToolbarButton; }
        }

        # region "Do Not Show Again" Default Results

        internal static void SetDoNotShowAgainDialogDefault(string dialogId, DialogResult defaultResult)
        {
            // Replaces any earlier default for the same dialog id. SaveToRegistry saves the whole
            // dictionary, and LoadFromRegistry replaces it.
            _doNotShowAgainDefault[dialogId] = defaultResult;
        }

        internal static bool GetDoNotShowAgainDialogDefault(string dialogId, out DialogResult defaultResult)
        {
            // Returns false, with default(DialogResult), when no default is recorded for the id.
            defaultResult = default(DialogResult);
            return _doNotShowAgainDefault.TryGetValue(dialogId, out defaultResult);
        }

        # endregion

        /// <summary>
        /// Reset preference related variables to current values
        /// </summary>
        internal static void ResetPreference(String preference)
        {
            // Behaves the same as ReloadPreference, so an empty name reloads everything.
            ReloadPreference(preference);
        }

        /// <summary>
        /// Reset preference related variables to current values
        /// </summary>
        internal static void ReloadPreference(String preference)
        {
            IQueryContext context = UIManager.SafeQueryContext;

            // The name is matched with Contains, so one string that names several preferences
            // reloads each of them, and null or empty reloads all. Each value is read from
            // context.QueryPreferences.
            bool allPref = string.IsNullOrEmpty(preference);
            if (allPref || preference.Contains("NumberOfSignificantDigits"))
            {
                _significantDigits = context.QueryPreferences.GetNumberOfSignificantDigits();
            }

            if (allPref || preference.Contains("NumberOfRecentlyUsedFiles"))
            {
                // The limit is passed on to RecentlyUsedFilesManager instead of being kept here.
                RecentlyUsedFilesManager.MaxEntries = context.QueryPreferences.GetNumberOfRecentlyUsedFiles();
            }

            if (allPref || preference.Contains("WrapTextInTable"))
            {
                _textWrap = context.QueryPreferences.GetWrapTextInTable();
            }

            if (allPref || preference.Contains("ShowBetaOptions"))
            {
                // Development options are recomputed together with beta options, so they go off as
                // soon as beta options are turned off.
                _showBetaOptions = context.QueryPreferences.GetShowBetaOptions();
                _showDevelopmentOptions = _showBetaOptions && ApplicationConfiguration.DefaultConfiguration.EnableDevelopmentFunctionality;
            }
            // Sits outside the preference tests, so every reload reads the environment variable
            // again.
            _showAlphaOptions = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ALBION_FRAMEWORK_EnableAlphaOption"));

            if (allPref || preference.Contains("ShowTextOnToolbars"))
            {
                _allowTextOnToolbarButton = context.QueryPreferences.GetShowTextOnToolbars();
            }
        }

        /// <summary>
        /// Save the current UI settings - e.g. preferences, most recently used files  to the registry
        /// </summary>
        internal static void SaveToRegistry()
        {
            // Writes under the UI root key. Dialog folders and import filters go into 'UIFolder';
            // the look-and-feel, home-layout and property-filter settings go into 'Settings'; then
            // the Do-Not-Show-Again defaults are written. Empty folders are not written, so a
            // value saved in an earlier session stays in the registry. Each subkey is closed
            // before the root key.
            RegistryKey rootKey = UIRegistry.GetRootKey();

            RegistryKey uiFolderSubKey;
            uiFolderSubKey = rootKey.CreateSubKey("UIFolder");
            if (!string.IsNullOrEmpty(_scriptFileUIFolder))
            {
                uiFolderSubKey.SetValue("ScriptFolder", _scriptFileUIFolder);
            }
            if (!string.IsNullOrEmpty(_importUIFolder))
            {
                uiFolderSubKey.SetValue("ImportFolder", _importUIFolder);
            }
            if (!string.IsNullOrEmpty(_exportUIFolder))
            {
                uiFolderSubKey.SetValue("ExportFolder", _exportUIFolder);
            }
            if (!string.IsNullOrEmpty(_restoreArchiveUIFolder))
            {
                uiFolderSubKey.SetValue("RestoreArchiveFolder", _restoreArchiveUIFolder);
            }
            if (!string.IsNullOrEmpty(_exportArchiveUIFolder))
            {
                uiFolderSubKey.SetValue("ExportArchiveFolder", _exportArchiveUIFolder);
            }
            if (_importTypeFilters != null)
            {
                // Filters are stored as ImportTypeFilter0, ImportTypeFilter1 and so on, plus
                // ImportTypeFilterCount. A null list writes nothing, and an empty list writes a
                // count of 0.
                string key = "ImportTypeFilter";
                int i = 0;
                foreach (string filter in _importTypeFilters)
                {
                    uiFolderSubKey.SetValue(key + i.ToString(), filter);
                    i++;
                }
                uiFolderSubKey.SetValue(key + "Count", i);
            }
            uiFolderSubKey.Close();

            RegistryKey lafKey = rootKey.CreateSubKey("Settings");
            lafKey.SetValue("NewLookAndFeel", NewLookAndFeel);
            lafKey.SetValue("StartWithHomeLayout", StartWithHomeLayout);
            // The filter mode is saved as its integer value. LoadFromRegistry ignores negative or
            // missing values.
            lafKey.SetValue("PropertyFilterMode", (int)DefaultPropertyFilterMode);
            lafKey.Close();

            DoNotShowAgain.SaveToRegistry(_doNotShowAgainDefault, rootKey);
            rootKey.Close();
        }

        /// <summary>
        /// Load the current UI settings - e.g. preferences, most recently used files  from the registry
        /// </summary>
        internal static void LoadFromRegistry()
        {
            // Mirrors SaveToRegistry. Folders are restored only when no dialog folder override is
            // set. A missing or unreadable filter count counts as 0, and empty filter entries are
            // skipped. The other entries are appended to the current list without clearing it
            // first.
            RegistryKey rootKey = UIRegistry.GetRootKey();

            RegistryKey uiFolderSubKey;
            uiFolderSubKey = rootKey.CreateSubKey("UIFolder");
            if (string.IsNullOrEmpty(_useDialogFolder))
            {
                _scriptFileUIFolder = UIRegistry.GetRegistryStringValueSilently(uiFolderSubKey, "ScriptFolder");
                _importUIFolder = UIRegistry.GetRegistryStringValueSilently(uiFolderSubKey, "ImportFolder");
                _exportUIFolder = UIRegistry.GetRegistryStringValueSilently(uiFolderSubKey, "ExportFolder");
                _restoreArchiveUIFolder = UIRegistry.GetRegistryStringValueSilently(uiFolderSubKey, "RestoreArchiveFolder");
                _exportArchiveUIFolder = UIRegistry.GetRegistryStringValueSilently(uiFolderSubKey, "ExportArchiveFolder");
            }

            string keyPrefix;
            int count = 0;
            keyPrefix = "ImportTypeFilter";
            try
            {
                count = uiFolderSubKey.GetInt32Value(keyPrefix + "Count");
            }
            catch
            {
                count = 0;
            }
            for (int i = 0; i < count; i++)
            {
                string value = UIRegistry.GetRegistryStringValueSilently(uiFolderSubKey, keyPrefix + i.ToString());
                if (!string.IsNullOrEmpty(value))
                {
                    _importTypeFilters.Add(value);
                }
            }

            uiFolderSubKey.Close();

            
            RegistryKey subKey = rootKey.TryOpenSubKey("Settings");
            if (subKey != null)
            {
                try
                {
                    // Assigning through the NewLookAndFeel setter applies the paddings at once.
                    // The overridden flag is set only when the read succeeds, so
                    // NewLookAndFeelOverridenByUser stays false if the value was never saved.
                    NewLookAndFeel = subKey.GetBoolValue("NewLookAndFeel");
                    _newLookAndFeelOverriden = true;
                }
                catch
                {
                    //User has never played with this setting, so ignore errors
                }
                // -1 is the fallback for a missing value, so only stored non-negative modes are
                // applied. They go straight into the field, bypassing the
                // DefaultPropertyFilterMode setter, so the shared model and the views are not
                // updated here.
                int propertyFilterMode = UIRegistry.GetRegistryIntValueSilently(subKey, "PropertyFilterMode", -1);
                if (propertyFilterMode >= 0)
                {
                    _propertyFilterMode = (PropertyFilterMode) propertyFilterMode;
                }
                subKey.Close();
            }

            // Replaces the in-memory dictionary, dropping any defaults recorded before the load.
            _doNotShowAgainDefault = DoNotShowAgain.LoadFromRegistry(rootKey);

            rootKey.Close();
        }

        /// <summary>
        /// Determine if the hyperlink is well formed and valid.
        /// </summary>
        internal static bool IsWellFormedUri(String link, UriKind kind)
        {
            if (string.IsNullOrEmpty(link))
            {
                return false;
            }
            if (ApplicationConfiguration.DefaultConfiguration.IsRuntimeMono)
            {
                if (link.StartsWith("http://") || link.StartsWith("https://") || link.StartsWith("mailto:"))
                {
                    return true;
                }
                return false;
            }
            return Uri.IsWellFormedUriString(link, kind);
        }

        /// <summary>
        /// Applies pending preference changes.
        /// </summary>
        internal static void UpdatePreferences()
        {
            // A pending beta choice is written and the main preferences are saved, each call
            // waiting until it finishes. The pending value is not cleared, so a later call writes
            // it again. Beta feature choices are passed on only when some were collected.
            if (_showBetaOptionsInternal.HasValue)
            {
                //Not setting the value changes the visibility of the beta options, apply them immediately
                SetPreferenceValueCommand.InvokeAndWait("ShowBetaOptions", _showBetaOptionsInternal);
                SavePreferencesCommand.InvokeAndWait("MainPreferences");
            }
            if (BetaFeatures.Count > 0)
            {
                Features.Current.SetUserChoices(BetaFeatures);
            }
        }

        #region Option Helper Members

        /// <summary>
        /// ReloadPreference refreshes _textWrap from the WrapTextInTable preference. Fields exposed
        /// without a setter change only through Reset.
        /// </summary>
        private static bool _textWrap = false;
        private static bool _tableViewNavigateWrapOnEdit = false;
        private static string _melmedexNewsRssFeed = "http://news.example/rss/news.rss";
        private static bool _mergeDuplicateGroupInDRTableModel = true;
        private static bool _startFloatingPaneInNormalState = false;
        private static bool _onlyShowApplicablePropertyInDetailView = true;
        private static bool _singleExplorerPerEntity = false;
        private static bool _embeddedDataReferenceInDetailView = false;
        private static bool _multiSelectionInOutlineViewEnabled = false;
        private static bool _useLiveDataInExplorer = true;
        private static bool _enabledR12SelectionMode = false;
        private static bool _collapseAssociatedCellsWithTreeNode = true;

        /// <summary>
        /// Enable Text wrapping
        /// </summary>
        internal static bool EnableTextWrap { get { return _textWrap; } }

        /// <summary>
        /// When navigating a table view, should wrap back to the first/last row when at the last/first row
        /// </summary>
        internal static bool TableViewNavigateWrapOnEdit
        {
            get { return _tableViewNavigateWrapOnEdit; }
            set { _tableViewNavigateWrapOnEdit = value; }
        }

        internal static string MelmedexNewsRssFeed { get { return _melmedexNewsRssFeed; } }

        internal static bool MergeDuplicateGroupInDRTableModel { get { return _mergeDuplicateGroupInDRTableModel; } }

        internal static bool StartFloatingPaneInNormalState { get { return _startFloatingPaneInNormalState; } }

        internal static bool OnlyShowApplicablePropertyInDetailView
        {
            get { return _onlyShowApplicablePropertyInDetailView; }
            set
            {
                // When the value changes, cached properties are cleared in every workspace's
                // DataReferenceTableModel before Property views refresh, so the refresh recomputes
                // which properties apply.
                if (_onlyShowApplicablePropertyInDetailView != value)
                {
                    _onlyShowApplicablePropertyInDetailView = value;
                    foreach (Workspace w in UIManager.Instance.AllWorkspaces)
                    {
                        DataReferenceTableModel model = DataReferenceTableModel.GetInstance(w);
                        model.ClearCachedProperties();
                    }
                    ViewHelper.RefreshView("Property");
                }
            }
        }

        internal static bool SingleExplorerPerEntity
        {
            get { return _singleExplorerPerEntity; }
            set { _singleExplorerPerEntity = value; }
        }

        /// <summary>
        /// Controls whether to display embedded data references in substituted entity detail view
        /// </summary>
        [Published]
        public static bool EmbedDataReferencePropertyInDetailView
        {
            // The getter also requires IsOnWebUIWorkpage, so it reads false outside that workpage
            // whatever was set. A change clears cached properties in all Property views.
            get { return IsOnWebUIWorkpage && _embeddedDataReferenceInDetailView; }
            set
            {
                if (_embeddedDataReferenceInDetailView != value)
                {
                    _embeddedDataReferenceInDetailView = value;
                    ClearCacheFromAllPropertyViews();
                }
            }
        }

        /// <summary>
        /// Gets whether multiple selection in tree nodes of outline view is enabled
        /// </summary>
        internal static bool MultiSelectionInOutlineViewEnabled { get { return _multiSelectionInOutlineViewEnabled; } }

        private static bool? _webUIAddinLoaded = null;
        internal static bool IsWebUILoaded
        {
            get
            {
                // Computed once: every addin's referenced assemblies are searched for one assembly
                // name, and the answer is cached for the process, including across Reset. The
                // break leaves only the inner loop, so the remaining addins are still scanned but
                // the result stays true.
                if (!_webUIAddinLoaded.HasValue)
                {
                    _webUIAddinLoaded = false;
                    foreach (AddinInformation addin in CurrentContext.AsQueryContext.AddinManager.GetAddins())
                    {
                        foreach (System.Reflection.AssemblyName name in addin.AddinAssembly.GetReferencedAssemblies())
                        {
                            if (name.Name == "Melviren.WebUI")
                            {
                                _webUIAddinLoaded = true;
                                break;
                            }
                        }
                    }
                }
                return _webUIAddinLoaded.Value;
            }
        }

        public static bool IsOnWebUIWorkpage
        {
            get
            {
                // When the feature is enabled, the answer comes from the configuration mode alone.
                // Otherwise the active workspace's layout decides. If getting the workspace
                // throws, or there is no workspace, the configuration mode is used.
                if (Features.Current.GetFeatureState("UI.CASL.PropertyRecordFactory").IsEnabled)
                {
                    return ApplicationConfiguration.DefaultConfiguration.IsASimMode;
                }

                Workspace workspace = null;
                try
                {
                    workspace = UIManager.Instance.GetActiveWorkspace();
                }
                catch
                {
                }

                if (workspace != null)
                {
                    return workspace.Layout == "WebUI";
                }

                return ApplicationConfiguration.DefaultConfiguration.IsASimMode;
            }
        }

        /// <summary>
        /// Whether in the given workpage which can't be selected by the user
        /// </summary>
        public static bool IsOnSystemWorkpage(string workpage)
        {
            // string.Equals compares ordinally and is case-sensitive, so 'webui' does not match.
            if (string.IsNullOrEmpty(workpage)) return false;

            return string.Equals(workpage, "Schematic") ||
                   string.Equals(workpage, "Startpage") ||
                   string.Equals(workpage, "WebUI");
        }


        /// <summary>
        /// Only Property views whose model is a DataReferenceTableModel are cleared; other models
        /// are skipped.
        /// </summary>
        internal static void ClearCacheFromAllPropertyViews()
        {
            //Inform DataReferenceTableModel to cleanup cached values
            foreach (View view in ViewHelper.GetAllViews("Property"))
            {
                if (view.Model is DataReferenceTableModel)
                {
                    (view.Model as DataReferenceTableModel).ClearCachedProperties();
                }
            }
        }

        internal static bool UseLiveDataInExplorer
        {
            get { return _useLiveDataInExplorer; }
            set { _useLiveDataInExplorer = value; }
        }

        internal static bool EnableR12SelectionModel
        {
            get { return _enabledR12SelectionMode; }
            set { _enabledR12SelectionMode = value; }
        }

        internal static bool CollapseAssociatedCellsWithTreeNode
        {
            get { return _collapseAssociatedCellsWithTreeNode; }
            set
            {
                // Data views refresh only when the value actually changes.
                if (_collapseAssociatedCellsWithTreeNode != value)
                {
                    _collapseAssociatedCellsWithTreeNode = value;
                    ViewHelper.RefreshView("Data");
                }
            }
        }

        internal static bool ShowTableOperations
        {
            get { return _showTableOperations; }
            set { _showTableOperations = value; }
        }

        internal static bool ShowExploreOperation
        {
            get { return _showExploreOperation; }
            set { _showExploreOperation = value; }
        }

        internal static bool ShowToggleGraphicsFullScreenOperation
        {
            // Always false in ASim mode; the stored value applies only outside that mode.
            get { return !ApplicationConfiguration.DefaultConfiguration.IsASimMode && _showToggleGraphicsFullScreenOperation; }
            set { _showToggleGraphicsFullScreenOperation = value; }
        }

        private static bool _showTableOperations = false;
        private static bool _showExploreOperation = false;
        private static bool _showToggleGraphicsFullScreenOperation = false;

        /// <summary>
        /// A snapshot of the toolkit's default paddings and tree spacing, taken during type
        /// initialization before NewLookAndFeel can change them. Turning the new look off restores
        /// these values. Reset takes the snapshot again from whatever is current, so if the new
        /// look is active at that moment, its tighter values are the ones restored later.
        /// </summary>
        private static Padding _originalGridViewTextCellDefaultPadding = GridViewTextCell.DefaultPadding;
        private static Padding _originalGridViewTreeStyleTextCellDefaultPadding = GridViewTextCell.DefaultPadding;
        private static int _originalGridViewTreeStyleTextCellPADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT = GridViewCell.PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT;
        private static int _originalGridViewTreeStyleTextCellINDENT_PER_LEVEL = GridViewCell.INDENT_PER_LEVEL;
        private static Padding _originalGridViewHyperlinkCellDefaultPadding = GridViewTextCell.DefaultPadding;
        private static Padding _originalGridViewButtonCellDefaultPadding = GridViewButtonCell.DefaultPadding;
        private static Padding _originalGridViewHeaderCellDefaultPadding = GridViewHeaderCell.DefaultPadding;
        private static Padding _originalGridViewCheckBoxCellDefaultPadding = GridViewCheckBoxCell.DefaultPadding;
        private static Padding _originalBasicButtonDefaultPadding = BasicButton.DefaultPadding;
        private static bool _newLookAndFeelOverriden = false;

        internal static bool NewLookAndFeelOverridenByUser { get { return _newLookAndFeelOverriden; } }

        private static bool _newLookAndFeel = false;
        internal static bool NewLookAndFeel
        {
            get { return _newLookAndFeel; }
            set
            {
                // Applies on every assignment, even when the value is unchanged. Then each table
                // model in the active workspace is told to update, so visible grids pick up the
                // new padding and read-only cell color.
                _newLookAndFeel = value;
                if (_newLookAndFeel)
                {
                    GridViewTextCell.DefaultPadding = new Padding(1, 1, 1, 1);
                    //Tighter vertical spacing for grid cells
                    GridViewTextCell.DefaultPadding = new Padding(1, 1, 1, 1);
                    //Moves the caption closer to the expansion box and indent more aggressively
                    GridViewCell.PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT = 4;
                    GridViewCell.INDENT_PER_LEVEL = 8;
                    //Tighter vertical spacing for hyperlink cells
                    GridViewTextCell.DefaultPadding = new Padding(1, 1, 1, 1);
                    GridViewButtonCell.DefaultPadding = new Padding(1, 1, 1, 1);
                    GridViewHeaderCell.DefaultPadding = new Padding(1, 1, 1, 1);
                    GridViewCheckBoxCell.DefaultPadding = new Padding(1, 1, 1, 1);
                    BasicButton.DefaultPadding = new Padding(0, 0, 0, 0);
                    TableView.ReadOnlyCellColor = Theme.DataCellEditableBackColor;
                }
                else
                {
                    GridViewTextCell.DefaultPadding = _originalGridViewTextCellDefaultPadding;
                    GridViewTextCell.DefaultPadding = _originalGridViewTreeStyleTextCellDefaultPadding;
                    GridViewCell.PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT = _originalGridViewTreeStyleTextCellPADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT;
                    GridViewCell.INDENT_PER_LEVEL = _originalGridViewTreeStyleTextCellINDENT_PER_LEVEL;
                    GridViewTextCell.DefaultPadding = _originalGridViewHyperlinkCellDefaultPadding;
                    GridViewButtonCell.DefaultPadding = _originalGridViewButtonCellDefaultPadding;
                    GridViewHeaderCell.DefaultPadding = _originalGridViewHeaderCellDefaultPadding;
                    GridViewCheckBoxCell.DefaultPadding = _originalGridViewCheckBoxCellDefaultPadding;
                    BasicButton.DefaultPadding = _originalBasicButtonDefaultPadding;
                    TableView.ReadOnlyCellColor = Theme.DataCellReadOnlyBackColor;
                }
                if (Workspace.ActiveWorkspace != null)
                {
                    foreach (View v in Workspace.ActiveWorkspace.Views)
                    {
                        if (v is TableView && v.Model != null && v.Model is TableModel)
                        {
                            (v.Model as TableModel).NotifyObservers(TableModelEvent.UPDATE);
                        }
                    }
                }
            }
        }

        private static ApplyValueSummaryForParentPropertyEnum _applyValueSummaryForParentProperty = ApplyValueSummaryForParentPropertyEnum.CollapsiblePropertyOnly;

        internal static ApplyValueSummaryForParentPropertyEnum ApplyValueSummaryForParentProperty
        {
            get { return _applyValueSummaryForParentProperty; }
            set
            {
                if (_applyValueSummaryForParentProperty != value)
                {
                    // Property views refresh only when the value actually changes.
                    _applyValueSummaryForParentProperty = value;
                    ViewHelper.RefreshView("Property");
                }
            }
        }

        private static bool _alwaysShowTabContext = true;
        internal static bool AlwaysShowTabContext
        {
            get { return _alwaysShowTabContext; }
            set
            {
                // When the value changes, the active workspace's TabContext view is activated if
                // the option is on or its tab control holds more than one tab, and deactivated
                // otherwise. So turning the option off with a single tab hides the view.
                if (_alwaysShowTabContext != value)
                {
                    _alwaysShowTabContext = value;
                    if (Workspace.ActiveWorkspace != null)
                    {
                        TabContextView tabContextView = Workspace.ActiveWorkspace.GetView("TabContext") as TabContextView;
                        if (tabContextView != null)
                        {
                            if (_alwaysShowTabContext || (tabContextView.Control as TabControl2).Tabs.Count > 1)
                            {
                                Workspace.ActivateView("TabContext", false);
                            }
                            else
                            {
                                Workspace.DeactivateView("TabContext");
                            }
                        }
                    }
                }
            }
        }

        private static bool _disableUIWithBackgroundTransaction = true;
        internal static bool DisableUIWithBackgroundTransaction
        {
            get { return _disableUIWithBackgroundTransaction; }
            set
            {
                _disableUIWithBackgroundTransaction = value;
            }
        }
        private static bool _enableHtmlProtoType = false;

        internal static bool EnableHtmlProtoType
        {
            get { return _enableHtmlProtoType; }
            set { _enableHtmlProtoType = value; }
        }

        private static bool _enableStartPage = true;

        internal static bool EnableStartPage
        {
            // Reads true only when the HTML prototype is also enabled; the stored value alone has
            // no effect.
            get { return EnableHtmlProtoType && _enableStartPage; }
            set { _enableStartPage = value; }
        }

        private static bool _startWithHomeLayout = true;

        internal static bool StartWithHomeLayout
        {
            get { return _startWithHomeLayout; }
            set { _startWithHomeLayout = value; }
        }

        private static bool _customizeClipboardMenuText = false;
        internal static bool CustomizeClipboardMenuText
        {
            get { return _customizeClipboardMenuText; }
            set { _customizeClipboardMenuText = value; }
        }

        private static bool _reuseTabForLayout = false;
        internal static bool ReuseTabForLayout
        {
            // Reports tab reuse only when layouts also open in new tabs.
            get { return OpenLayouInNewTab && _reuseTabForLayout; }
            set { _reuseTabForLayout = value; }
        }

        private static bool _openLayoutInNewTab = false;

        internal static bool OpenLayouInNewTab
        {
            get { return _openLayoutInNewTab; }
            set { _openLayoutInNewTab = value; }
        }

        private static bool _enableAdvancedTabOperations = false;
        internal static bool EnableAdvancedTabOperations
        {
            get { return _enableAdvancedTabOperations; }
            set { _enableAdvancedTabOperations = value; }
        }

        private static bool _limitChildrenInTrail = false;
        private static int _countOfChildrenForWebUIAddressNode = 10;
        internal static bool LimitCountOfChildrenForWebUIAddressNode
        {
            // Also false when the count is zero or negative, so the flag on with a count of 0
            // reads false.
            get { return _limitChildrenInTrail && _countOfChildrenForWebUIAddressNode > 0; }
            set { _limitChildrenInTrail = value; }
        }
        internal static int CountOfChildrenForWebUIAddressNode
        {
            get { return _countOfChildrenForWebUIAddressNode; }
            set { _countOfChildrenForWebUIAddressNode = value; }
        }

        private static bool? _autoCreateASimContainer = null;
        /// <summary>
        /// Controls whether to auto create ASimContainer when no container exists in the specified file
        /// </summary>
        internal static bool AutoCreateASimContainer
        {
            get
            {
                // Read once from an environment variable and cached. Any non-empty value turns
                // auto-creation off for the rest of the process, and Reset does not clear it.
                if (!_autoCreateASimContainer.HasValue)
                {
                    _autoCreateASimContainer = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ASIM_PREVENT_AUTOCREATE"));
                }
                return _autoCreateASimContainer.Value;
            }
        }

        private static PropertyFilterMode _propertyFilterMode = PropertyFilterMode.Configuration;
        /// <summary>
        /// Gets/sets the default property filter mode shared by all instances of DataReferenceTableModel
        /// instance returned by DataReferenceTableModel.GetInstance
        /// </summary>
        public static PropertyFilterMode DefaultPropertyFilterMode
        {
            get { return _propertyFilterMode; }
            set
            {
                // When the value changes, the mode is pushed into the shared
                // DataReferenceTableModel.Instance and Property views refresh. LoadFromRegistry
                // writes the field directly and skips this step.
                if (_propertyFilterMode != value)
                {
                    _propertyFilterMode = value;
                    DataReferenceTableModel.Instance.Filter = _propertyFilterMode;
                    ViewHelper.RefreshView("Property");
                }
            }
        }

        private static LicenseMode _propertyLicenseMode = LicenseMode.All;
        /// <summary>
        /// Gets/sets the default license mode shared by all instances of DataReferenceTableModel.
        /// </summary>
        public static LicenseMode PropertyLicenseMode
        {
            get { return _propertyLicenseMode; }
            set
            {
                if (_propertyLicenseMode != value)
                {
                    // Only Property views are refreshed on a change; no model is updated here.
                    _propertyLicenseMode = value;
                    ViewHelper.RefreshView("Property");
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the option fields to fixed values and empties the separator and
        /// significant-digit caches so they are fetched again. Folders, import filters, the unit
        /// cache, dialog defaults, BetaFeatures, the pending beta choice and the web UI and
        /// auto-create caches are left as they are. No views refresh and toolkit paddings are not
        /// reapplied.
        /// </summary>
        internal static void Reset()
        {
            _useProjectUnit = false;
            _significantDigits = -1;
            _useOSNumericFormat = true;
            _showUndefinedAsBlank = true;
            _decimalSeparator = string.Empty;
            _thousandsSeparator = string.Empty;
            _listItemSeparator = string.Empty;
            _showAlphaOptions = false;
            _showBetaOptions = false;
            _showDevelopmentOptions = false;
            _showParametersInPropertyView = true;
            _showTableHeaders = true;
            _showHeaderRowInPropertyView = true;
            _allowTextOnToolbarButton = true;
            _textWrap = false;
            _tableViewNavigateWrapOnEdit = false;
            _melmedexNewsRssFeed = "http://news.example/rss/news.rss";
            _mergeDuplicateGroupInDRTableModel = true;
            _startFloatingPaneInNormalState = false;
            _onlyShowApplicablePropertyInDetailView = true;
            _singleExplorerPerEntity = false;
            _embeddedDataReferenceInDetailView = false;
            _useLiveDataInExplorer = true;
            _enabledR12SelectionMode = false;
            _collapseAssociatedCellsWithTreeNode = true;
            _showTableOperations = false;
            _showExploreOperation = false;
            _showToggleGraphicsFullScreenOperation = false;
            _originalGridViewTextCellDefaultPadding = GridViewTextCell.DefaultPadding;
            _originalGridViewTreeStyleTextCellDefaultPadding = GridViewTextCell.DefaultPadding;
            _originalGridViewTreeStyleTextCellPADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT = GridViewCell.PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT;
            _originalGridViewTreeStyleTextCellINDENT_PER_LEVEL = GridViewCell.INDENT_PER_LEVEL;
            _originalGridViewHyperlinkCellDefaultPadding = GridViewTextCell.DefaultPadding;
            _originalGridViewButtonCellDefaultPadding = GridViewButtonCell.DefaultPadding;
            _originalGridViewHeaderCellDefaultPadding = GridViewHeaderCell.DefaultPadding;
            _originalGridViewCheckBoxCellDefaultPadding = GridViewCheckBoxCell.DefaultPadding;
            _originalBasicButtonDefaultPadding = BasicButton.DefaultPadding;
            _newLookAndFeelOverriden = false;
            _newLookAndFeel = false;
            _applyValueSummaryForParentProperty = ApplyValueSummaryForParentPropertyEnum.CollapsiblePropertyOnly;
            _alwaysShowTabContext = true;
            _disableUIWithBackgroundTransaction = true;
            _enableHtmlProtoType = false;
            _enableStartPage = true;
            _startWithHomeLayout = true;
            _customizeClipboardMenuText = false;
            _reuseTabForLayout = true;
            _openLayoutInNewTab = true;
            _enableAdvancedTabOperations = false;
            _limitChildrenInTrail = false;
            _countOfChildrenForWebUIAddressNode = 10;
            _propertyFilterMode = PropertyFilterMode.Configuration;
            _propertyLicenseMode = LicenseMode.All;
        }

        /// <summary>
        /// An ExpressionCore is unwrapped to its Value recursively, so nested expressions reduce to
        /// the innermost value. Any other value comes back unchanged unless three things hold: the
        /// quantity name is valid, the value is a Quantity, and GetProjectUnit returns a unit valid
        /// for that quantity. Then Quantity.ConvertUnit converts it, for example 1500 [m] with a
        /// project unit of km.
        /// </summary>
        public static object GetValueInProjectUnits(object value, string quantityName)
        {
            var expression = value as ExpressionCore;
            if (expression != null)
            {
                return GetValueInProjectUnits(expression.Value, quantityName); //Recursive
            }
            if (string.IsNullOrEmpty(quantityName) || !UnitsManager.IsValidQuantityName(quantityName))
            {
                return value;
            }
            var quantity = value as Quantity;
            var projectQuantityUnit = OptionsHelper.GetProjectUnit(quantityName);
            if (quantity != null &&
                UnitsManager.IsValidQuantityUnit(quantityName, projectQuantityUnit))
            {
                return quantity.ConvertUnit(projectQuantityUnit);
            }
            return value;
        }
    }
}
