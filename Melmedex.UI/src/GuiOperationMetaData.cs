/*
 * Describes one GUI operation for the UI framework: where it appears (menu bar, context menu,
 * toolbar, toolbox), its name, image and priorities, its preferences and feature gating, and the
 * operation instance to create when it runs. Metadata comes from the custom attributes of an
 * operation type, from an attribute list supplied with a live operation object, or from the static
 * Build*Entry factories, which fill fields directly for dynamic entries. Attribute-based
 * construction goes through DetermineAttributes, which reads a per-type attribute dictionary in a
 * fixed order. Visibility, enabling, callback and beta flags are resolved by AssignOptionsToVars,
 * either eagerly in the builders or lazily from a VisibilityAttribute. At display time
 * DetermineUIState combines global feature and beta restrictions, selection matching and an
 * optional callback into a GuiInformationContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.UI.Attributes;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities.Collections;

using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;

namespace Melmedex.UI
{
    /// <summary>
    /// GuiOperationMetadata is composed of various attributes.  It will build itself
    /// using the given type's attributes if a system type is used to build it.  If
    /// the build type is object then the UIMetaData can be built by the passed in
    /// attributes.
    /// </summary>
    public class GuiOperationMetaData
    {
        #region Private Data

        internal const string LocationPrioritySeparator = "$$";

        /// <summary>
        /// Bit flags taken from a VisibilityAttribute or set by the builders. A value of zero makes
        /// the DefaultVisibility, DefaultEnabling, UseCallback, BetaOperation and FeatureName
        /// getters try to read a VisibilityAttribute first.
        /// </summary>
        private AttributeOptions _options;

        /// <summary>
        /// Resolved results of _options, written by AssignOptionsToVars and exposed through the
        /// lazy getters rather than read directly.
        /// </summary>
        private bool _opDefaultVisibility;
        private bool _opDefaultEnabling;
        private bool _opUseCallback;
        private bool _opBetaOperation;

        //------------------------
        // GuiOp Attributes
        //------------------------
        // Collection of Application Strings
        private List<string> _viewNames;
        /// <summary>
        /// Taken from the last ApplicableViewAttribute processed in DetermineViewNames; it keeps
        /// this initial value when the type has none.
        /// </summary>
        private WorkspaceApplicabilityOption _workspace = WorkspaceApplicabilityOption.StatePerWorkspce;
        /// <summary>
        /// Created here and only ever appended to, so ApplicableTabSource never returns null; its
        /// entries come from splitting each ApplicableViewAttribute's TabSourceType.
        /// </summary>
        private List<string> _tabSources = new List<string>();
        /// <summary>
        /// Built on the first read of the SelectionMetaData property from the operation type, then
        /// reused for the life of the instance.
        /// </summary>
        private SelectionMetaData _selectionMetaData;

        //------------------------
        // Validation Attributes
        //------------------------
        private bool _opDefaultValidation = false;
        /// <summary>
        /// Set once DetermineValidation has run ValidationHelper.Evaluate, so the evaluation
        /// happens at most once per instance and _opDefaultValidation keeps its result.
        /// </summary>
        private bool _isValidated = false;

        //------------------------
        // Preferences Attributes
        //------------------------
        private AttributePreferences _preferences;
        /// <summary>
        /// True when at least one PreferencesAttribute was found or when a builder assigned
        /// Checkable preferences; DeterminePreferences does nothing unless it is set.
        /// </summary>
        private bool _hasPreferences = false;
        
        /// <summary>
        /// Only ContextMenuEntryAttribute.IsDefault sets this.
        /// </summary>
        private bool _isDefault = false;
        
        /// <summary>
        /// Derived from _preferences by SetBoolValues; Checkable and Checked expose these two
        /// directly.
        /// </summary>
        private bool _prefCheckable;
        private bool _prefChecked;
        private string _preferenceID;
        
        /// <summary>
        /// Preferences keyed by their PreferenceID; Dictionary.Add throws ArgumentException if two
        /// attributes use the same ID.
        /// </summary>
        private Dictionary<string, GuiPreference> _guiPrefs = new Dictionary<string, GuiPreference>();

        /// <summary>
        /// Instance-level string values; both constructors set it to null, and StringValue reads
        /// its first element.
        /// </summary>
        private List<string> _prefStringValue;
        private bool _prefIsStringValue;
        private bool _prefIsStringListValue;

        private bool _prefIsStatic;

        /// <summary>
        /// Set by DetermineGuiOperationProperties when a GuiOperationAttribute is present; while it
        /// is false, DetermineAttributes reads no other attribute.
        /// </summary>
        private bool _guiOperationAttribute = false;
        private bool _displayOnContextMenu = false;
        private bool _displayOnMenuBar = false;
        private bool _displayOnToolBar = false;
        private bool _displayOnQuickAccessBar = false;
        private bool _isMenu = false;
        private bool _isMenuItem = false;
        private bool _allowNestedOperations = false;
        /// <summary>
        /// Default and AgainstDefault defer to OptionsHelper.DisableUIWithBackgroundTransaction at
        /// read time, while the IsNestableOperation setter replaces the option with AlwaysTrue or
        /// AlwaysFalse.
        /// </summary>
        private GuiOpNestableOption _isNestableOperation = GuiOpNestableOption.Default;

        private bool _isTypedOperation = false;

        private string _displayText;
        private string _entryName;
        /// <summary>
        /// When true and no display text is set, DisplayText localizes Name against the operation
        /// type's assembly.
        /// </summary>
        private bool _translateName = true;
        private string _imageName;
        private string _toolBarToolTip;
        private string _toolBarGroup;
        private string _toolBoxItemGroup;

        private bool _displayToolBarButtonText = false;
        private bool _isToolBar = false;
        private bool _showInToolBarsMenu = false;
        private bool _isToolBarDropDownButton = false;
        private bool _isToolBarComboBox = false;
        private bool _isToolBoxItem = false;
        private bool _displayOnPodToolbar = false;

        /// <summary>
        /// Sort priorities, one per placement. Each builder and attribute path fills only the one
        /// for its own placement and leaves the others at 0.
        /// </summary>
        private float _menuPriorityValue;
        private float _contextMenuPriorityValue;
        private float _toolBarPriorityValue;
        private float _toolBoxItemPriorityValue;

        /// <summary>
        /// Paths of menu names, one element per nesting level. Context menu paths pass through
        /// LocalizeMenuLocation; menu bar paths are stored as given.
        /// </summary>
        private List<string> _contextMenuLocation;
        private List<string> _menuLocation;
        /// <summary>
        /// Path inside a toolbar button menu. BuildToolbarEntry fills it from every location
        /// element after the first, and the button menu attributes supply it directly.
        /// </summary>
        private List<string> _buttonMenuLocation;
        private string _contextMenu = null;
        private Keys _shortcutKey = new Keys();
        private Image _image = null;

        //------------------------
        // Built internally Attributes
        //------------------------
        private bool _isDynamicOperation = false;

        /// <summary>
        /// The operation class used for error messages, validation, localization context and
        /// Activator creation. For dynamic entries it is the inner operation's runtime type, or
        /// DynamicOperation when there is none.
        /// </summary>
        private Type _type;
        /// <summary>
        /// Attributes grouped by their exact runtime type. It is null for builder-made entries, in
        /// which case every attribute lookup returns an empty array.
        /// </summary>
        private Dictionary<Type, List<Attribute>> _attributes;
        private GuiOperationContext _uiContext;
        /// <summary>
        /// Returned by InnerOperation and wrapped into each new DynamicOperation, but only while
        /// _isDynamicOperation is true.
        /// </summary>
        private IGuiOperation _innerOperation;
        private OpClass _opClass;
        private bool _workWithReadOnlyEntity = false;
        /// <summary>
        /// Holds null or a type assignable to GuiOperationArgs; it is set from a
        /// TypedActionAttribute or through the ArgsType property.
        /// </summary>
        private Type _argsType;
        /// <summary>
        /// Filled only by DetermineVisibility from VisibilityAttribute.Feature. It drives feature
        /// gating in DetermineFeatureEnabled and the feature-level suffix in DisplayText.
        /// </summary>
        private string _featureName;

        #endregion


        #region BuildFromType
        /// <summary>
        /// Builds an instance of this type from the attributes of the passed in type.
        /// </summary>
        /// <param name="type">
        /// Type of gui operation UI will run for this type.  This type
        /// must have a GuiOperationAttribute and implement the IGuiOperation interface.
        /// </param>
        /// <param name="uiContext">
        /// Class containing both the view callback
        /// </param>
        internal static GuiOperationMetaData BuildFromType(Type type, GuiOperationContext uiContext)
        {
            // Caller is responsible for checking IsGuiOperationType to ensure creation of this type is safe

            return new GuiOperationMetaData(type, uiContext);
        }

        #endregion

        #region BuildFromAttributes
        /// <summary>
        /// Builds an instance of this type from the given attributes and type.
        /// Currently an operation must be marked with the GuiOperationMetaData attribute
        /// to have the UI run the operation on an item.
        /// This Method should be used when the built object is dynamic and not a
        /// real type.
        /// </summary>
        /// <param name="metadataAttributes">
        /// Attributes to build the meta data
        /// </param>
        /// <param name="innerOperation">
        /// The operation that will be applied on an item when the operation
        /// is activated.
        /// </param>
        /// <param name="uiContext">
        /// Contains the view callback
        /// </param>
        internal static GuiOperationMetaData BuildFromObjectAndAttributes(IGuiOperation innerOperation, IEnumerable<Attribute> metadataAttributes, GuiOperationContext uiContext)
        {
            // Produces a dynamic entry: innerOperation must be non-null because its runtime type
            // becomes OpType, and the supplied attributes are read instead of the type's own.
            return new GuiOperationMetaData(innerOperation, metadataAttributes, uiContext);
        }

        #endregion

        #region BuildContextMenuEntry

        /// <summary>
        /// Shortest overload. Through the chain below it translates the name, disables nesting,
        /// uses OpClass.None and the Standard context menu, and yields an enabled entry with no
        /// callback.
        /// </summary>
        internal static GuiOperationMetaData BuildContextMenuEntry(
            string name,
            string imageName,
            ImageLibrary imageLib,
            float priority,
            List<string> contextMenuLocation,
            GuiOperationContext uiContext,
            IGuiOperation innerOperation)
        {
            return BuildContextMenuEntry(name, true, imageName, imageLib, priority, contextMenuLocation, uiContext, innerOperation);
        }

        internal static GuiOperationMetaData BuildContextMenuEntry(
            string name,
            bool translateName,
            string imageName,
            ImageLibrary imageLib,
            float priority,
            List<string> contextMenuLocation,
            GuiOperationContext uiContext,
            IGuiOperation innerOperation)
        {
            // Fixes allowNested and isNestable to false and OpClass to None; isNestable=false pins
            // the nestable option to AlwaysFalse through the property setter.
            return BuildContextMenuEntry(name, translateName, imageName, imageLib, priority, contextMenuLocation, uiContext, innerOperation, false, false, OpClass.None);
        }

        internal static GuiOperationMetaData BuildContextMenuEntry(
            string name,
            bool translateName,
            string imageName,
            ImageLibrary imageLib,
            float priority,
            List<string> contextMenuLocation,
            GuiOperationContext uiContext,
            IGuiOperation innerOperation,
            bool allowNested,
            bool isNestable,
            OpClass opClass)
        {
            // Supplies no display text, the Standard context menu, enabled=true and
            // useCallback=false; the full overload does all the work.
            return BuildContextMenuEntry(name, translateName, null, imageName, imageLib, "Standard", priority, contextMenuLocation, uiContext, innerOperation, allowNested, isNestable, opClass, true, false);
        }

        /// <summary>
        /// Builds a dynamic context menu entry. When the inner operation is null, DynamicOperation
        /// is used as the type. In that case a null or empty name gets a fallback name with a hash
        /// code of zero.
        /// </summary>
        internal static GuiOperationMetaData BuildContextMenuEntry(
            string name,
            bool translateName,
            string displayText,
            string imageName,
            ImageLibrary imageLib,
            string contextMenu,
            float priority,
            List<string> contextMenuLocation,
            GuiOperationContext uiContext,
            IGuiOperation innerOperation,
            bool allowNested,
            bool isNestable,
            OpClass opClass,
            bool enabled,
            bool useCallback)
        {
            GuiOperationMetaData metaData = new GuiOperationMetaData();
            // A null innerOperation is accepted by this builder, whereas BuildMenuEntry and
            // BuildToolbarEntry call GetType on it directly.
            metaData._type = innerOperation == null ? typeof(DynamicOperation) : innerOperation.GetType();
            metaData._isDynamicOperation = true;
            metaData._displayOnContextMenu = true;
            metaData._allowNestedOperations = allowNested;
            // Assigning through the property pins the nestable option to AlwaysTrue or
            // AlwaysFalse, so the global DisableUIWithBackgroundTransaction option no longer
            // affects this entry.
            metaData.IsNestableOperation = isNestable;

            if (string.IsNullOrEmpty(name))
            {
                // The diagnostic name carries the operation type and hash code. With no inner
                // operation the type is DynamicOperation and the hash code part reads 0.
                name = "Dynamic menu entry - null name! OpType=" + metaData._type.ToString() + ", Hashcode=" + (innerOperation == null ? 0 : innerOperation.GetHashCode()).ToString();
            }

            metaData._entryName = name;
            metaData._translateName = translateName;

            // DisplayText returns a non-empty _displayText unchanged, without the feature-level
            // suffix that name-based text receives.
            if (!string.IsNullOrEmpty(displayText))
            {
                //we have display text that takes priority
                metaData._displayText = displayText;
                metaData._translateName = false; //no need to translate name String
            }

            // An image name given without a library falls back to the UIManager's shared image
            // library. With neither a library nor a name, no image fields are set.
            if (imageLib == null && !string.IsNullOrEmpty(imageName))
            {
                imageLib = UIManager.Instance.ImageLibrary;
            }
            if (imageLib != null)
            {
                metaData._imageName = imageName;
                if (!string.IsNullOrEmpty(imageName))
                {
                    // A failing lookup is only written to the console, leaving _image null so the
                    // entry is built without an image.
                    try
                    {
                        metaData._image = imageLib[imageName];
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }

            // A null or empty contextMenu falls back to Standard, the same value the shorter
            // overloads pass.
            metaData._contextMenu = string.IsNullOrEmpty(contextMenu) ? "Standard" : contextMenu;
            // Localization needs an assembly as message context, so entries are localized only
            // when an inner operation supplies one. Otherwise the caller's list is stored by
            // reference, possibly null.
            metaData._contextMenuLocation = innerOperation != null
                ? LocalizeMenuLocation(contextMenuLocation, innerOperation.GetType().Assembly)
                : contextMenuLocation;

            metaData._contextMenuPriorityValue = priority;
            metaData._isMenuItem = true;

            metaData._opDefaultEnabling = enabled;
            metaData._opDefaultVisibility = true;
            // Visibility is always on here and enabling follows the enabled argument. For example,
            // enabled=false gives InitialVisibilityOn|InitialEnablingOff, which
            // AssignOptionsToVars turns into visible but disabled once validation passes.
            metaData._options = AttributeOptions.InitialVisibilityOn | (enabled ? AttributeOptions.InitialEnablingOn : AttributeOptions.InitialEnablingOff);
            if (useCallback)
            {
                metaData._options |= AttributeOptions.UseCallback;
            }
            metaData._uiContext = uiContext;
            metaData._innerOperation = innerOperation;

            metaData._hasPreferences = true;
            // The Preferences setter runs SetBoolValues, so the entry becomes checkable and starts
            // unchecked.
            metaData.Preferences = AttributePreferences.Checkable;

            metaData.OpClass = opClass;

            // Must run after _options is set. If validation fails it forces all four default flags
            // false, overriding the values assigned above.
            metaData.AssignOptionsToVars();
            // Passes the finished entry to
            // DynamicGuiAttributesManager.Instance.DetermineAttributes as the last step, after
            // every field is set.
            metaData.DetermineDynamicGuiAttributes();

            return metaData;
        }

        /// <summary>
        /// Returns a new list with each element localized against contextAssembly, or null for a
        /// null input. Count and order are preserved, with one output entry per input entry.
        /// </summary>
        private static List<string> LocalizeMenuLocation(List<string> menulocation, System.Reflection.Assembly contextAssembly)
        {
            // Menu locations need to be localized, e.g. "Tools{ALT+T}" where {ALT+T} is localized.
            List<string> localizedMenuLocation;
            if (null == menulocation)
            {
                localizedMenuLocation = null;
            }
            else
            {
                localizedMenuLocation = new List<string>();
                // An element keeps its original text when the formatter reports failure or returns
                // it unchanged, so only successfully localized elements differ from the input.
                foreach (string item in menulocation)
                {
                    // FormatWithContext is used for every entry; a result starting with '['
                    // means the entry could not be localized.
                    string localized = Melmedex.Core.Locale.Message.FormatWithContext(contextAssembly, item);
                    if (localized.StartsWith("[")) // Failure indicator from Message.Format
                    {
                        // Can't localize, so just return the string
                        localizedMenuLocation.Add(item);
                    }
                    else if (localized == item)
                    {
                        //No point to storing this, we didn't do anything to it
                        localizedMenuLocation.Add(item);
                    }
                    else
                    {
                        // We did localize something, so return that.
                        localizedMenuLocation.Add(localized);
                    }
                }
            }
            return localizedMenuLocation;
        }
        #endregion

        #region BuildMenuEntry
        /// <summary>
        /// Builds a menu bar entry for a dynamic operation. The entry is enabled, visible and
        /// callback-driven, and it is not shown on context menus.
        /// </summary>
        internal static GuiOperationMetaData BuildMenuEntry(
            string name, 
            string imageName, 
            ImageLibrary imageLib, 
            float priority, 
            List<string> menuLocation, 
            GuiOperationContext uiContext, 
            IGuiOperation innerOperation, 
            bool allowNested,
            bool isNestable,
            OpClass opClass)
        {
            GuiOperationMetaData metaData = new GuiOperationMetaData();
            metaData._type = innerOperation.GetType();
            metaData._isDynamicOperation = true;
            metaData._displayOnContextMenu = false;
            metaData._allowNestedOperations = allowNested;
            metaData.IsNestableOperation = isNestable;

            if (string.IsNullOrEmpty(name))
            {
                // Uses the same fallback naming as the context-menu builder, but innerOperation is
                // dereferenced here and cannot be null.
                name = "Dynamic menu entry - null name! OpType=" + innerOperation.GetType().ToString() + ", Hashcode=" + innerOperation.GetHashCode().ToString();
            }
            metaData._entryName = name;           

            if (imageLib == null && !string.IsNullOrEmpty(imageName))
            {
                imageLib = UIManager.Instance.ImageLibrary;
            }
            if (imageLib != null)
            {
                metaData._imageName = imageName;
                
                // Here the indexer is called even when imageName is null or empty, as long as a
                // library exists. Any exception is only logged, and _image stays null.
                try
                {
                    metaData._image = imageLib[imageName];
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            // The location list is kept by reference and is not localized, unlike context menu
            // locations.
            metaData._menuLocation = menuLocation;
            metaData._menuPriorityValue = priority;

            metaData._isMenuItem = true;
            metaData._opDefaultEnabling = true;
            metaData._opDefaultVisibility = true;
            // UseCallback is always set, so DetermineUIState asks the context's callback for the
            // state on every evaluation.
            metaData._options = AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback;
            metaData._uiContext = uiContext;
            metaData._innerOperation = innerOperation;

            metaData._hasPreferences = true;
            metaData.Preferences = AttributePreferences.Checkable;

            metaData.OpClass = opClass;

            // Validation may still clear the flags set above when ValidationHelper rejects the
            // type.
            metaData.AssignOptionsToVars();

            return metaData;
        }

        #endregion      

        #region BuildToolbarEntry

        /// <summary>
        /// Builds a toolbar item whose kind is chosen by type. location[0] names the toolbar group,
        /// and for Menu and MenuItem the remaining elements form the button menu path. location
        /// must be non-null because its Count is read.
        /// </summary>
        internal static GuiOperationMetaData BuildToolbarEntry(
            ToolBarEntityType type,
            string name, 
            string imageName,
            ImageLibrary imageLib,
            float priority, 
            List<string> location, 
            GuiOperationContext uiContext, 
            IGuiOperation innerOperation,
            bool allowNested,
            bool isNestable,
            OpClass opClass)
        {
            GuiOperationMetaData metaData = new GuiOperationMetaData();
            metaData._type = innerOperation.GetType();
            metaData._isDynamicOperation = true;
            metaData._displayOnToolBar = true;
            metaData._displayOnQuickAccessBar = false;   //new items are not Quick Access Operations
            metaData._displayOnContextMenu = false;
            metaData._displayOnMenuBar = false;
            metaData._allowNestedOperations = allowNested;
            metaData.IsNestableOperation = isNestable;

            if (string.IsNullOrEmpty(name))
            {
                name = "Dynamic menu entry - null name! OpType=" + innerOperation.GetType().ToString() + ", Hashcode=" + innerOperation.GetHashCode().ToString();
            }
            metaData._entryName = name;

            if (imageLib == null && !string.IsNullOrEmpty(imageName))
            {
                imageLib = UIManager.Instance.ImageLibrary;
            }
            if (imageLib != null)
            {
                metaData._imageName = imageName;
                try
                {
                    metaData._image = imageLib[imageName];
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }           
            }

            metaData._isMenu = false;
            metaData._isMenuItem = false;
            metaData._isToolBarComboBox = false;
            
            metaData._opDefaultEnabling = true;
            metaData._opDefaultVisibility = true;
            metaData._options = AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback;

            // The kind-specific flags are set after the shared defaults above, so at most one of
            // combo box, drop-down, menu or menu item ends true. Toolbar, Button and unknown
            // values leave all of them false.
            switch (type)
            {
                case ToolBarEntityType.ComboBox:
                    metaData._isToolBarComboBox = true;
                    break;
                case ToolBarEntityType.DropDown:
                    metaData._isToolBarDropDownButton = true;
                    break;
                case ToolBarEntityType.Menu:
                    metaData._isMenu = true;

                    metaData._buttonMenuLocation = new List<string>();
                    // Copies every element after the group name. Example: location {Main, File,
                    // Recent} gives toolbar group Main and button menu path {File, Recent}; a
                    // one-element location gives an empty path.
                    for (int i = 1; i < location.Count; i++)
                    {
                        metaData._buttonMenuLocation.Add(location[i]);
                    }
                    break;
                case ToolBarEntityType.MenuItem:
                    metaData._isMenuItem = true;

                    metaData._buttonMenuLocation = new List<string>();
                    // Makes the same copy as the Menu case, but marks the entry as an item inside
                    // the button menu rather than the menu itself.
                    for (int i = 1; i < location.Count; i++)
                    {
                        metaData._buttonMenuLocation.Add(location[i]);
                    }
                    break;
                case ToolBarEntityType.Toolbar:
                    break;
                case ToolBarEntityType.Button:
                    break;
                default:
                    break;
            }

            // An empty location leaves the toolbar group null.
            if (location.Count > 0)
            {
                metaData._toolBarGroup = location[0];
            }

            metaData._toolBarPriorityValue = priority;

            metaData._uiContext = uiContext;
            metaData._innerOperation = innerOperation;

            metaData._hasPreferences = true;
            metaData.Preferences = AttributePreferences.Checkable;

            metaData.OpClass = opClass;

            metaData.AssignOptionsToVars();

            return metaData;
        }

        #endregion
        #region BuildTypedGuiOperationEntry
        /// <summary>
        /// Builds a typed operation entry from only a name and an image. No context, location or
        /// options are set, so _options stays zero, and UiContext stays null until assigned, which
        /// any callback requires.
        /// </summary>
        internal static GuiOperationMetaData BuildTypedGuiOperationEntry(            
            string name,
            string imageName,
            ImageLibrary imageLib,
            float priority,
            IGuiOperation guiOp)
        {
            GuiOperationMetaData metaData = new GuiOperationMetaData();
            metaData._isTypedOperation = true;
            // A null guiOp is accepted, and OpType then becomes DynamicOperation.
            metaData._type = guiOp == null ? typeof(DynamicOperation) : guiOp.GetType();
            metaData._isDynamicOperation = true;            
            metaData._innerOperation = guiOp;
            metaData._entryName = name;
            
            if (imageLib == null && !string.IsNullOrEmpty(imageName))
            {
                imageLib = UIManager.Instance.ImageLibrary;
            }
            if (imageLib != null)
            {
                metaData._imageName = imageName;
                try
                {
                    metaData._image = imageLib[imageName];
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }           
            }

            // With _options at zero, every default flag ends false whether or not validation
            // passes, because the NoneFound bit is clear and no on bits are set. Later getter
            // reads retry DetermineVisibility, which finds nothing because _attributes is null.
            metaData.AssignOptionsToVars();

            return metaData;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Used only by the static builders, which then fill fields directly; _attributes stays
        /// null.
        /// </summary>
        private GuiOperationMetaData()
        {
        }

        /// <summary>
        /// Reads the type's own attributes without inheritance, then replaces the
        /// ApplicableViewAttribute group with an inherited lookup so that views declared on base
        /// classes are also found.
        /// </summary>
        private GuiOperationMetaData(Type type, GuiOperationContext uiContext)
        {
            this._type = type;
            this._attributes =
                makeAttributeDictionary(type.GetCustomAttributes(false).Select(a => (Attribute)a));
            // Check ApplicableViewAttribute explicitly because it's inherited and there might be one that has already been combined with one on the attribute's class
            object[] applicableViews = type.GetCustomAttributes(typeof(ApplicableViewAttribute), true);
            // The inherited list overwrites the group built by the non-inherited pass, so the
            // type's own ApplicableViewAttributes appear only once, inside the inherited results.
            if (applicableViews.Length > 0) this._attributes[typeof(ApplicableViewAttribute)] = applicableViews.Select(a => (Attribute)a).ToList();
            this._uiContext = uiContext;

            this._prefStringValue = null;
            // DetermineAttributes needs _type and _attributes set first, because every lookup and
            // error message uses them.
            DetermineAttributes();
        }

        private GuiOperationMetaData(IGuiOperation @object, IEnumerable<Attribute> metadataAttributes, GuiOperationContext uiContext)
        {
            this._innerOperation = @object;
            this._attributes = makeAttributeDictionary(metadataAttributes);
            // Throws NullReferenceException when @object is null, since its runtime type is read
            // here.
            this._type = this._innerOperation.GetType();
            // Marks the instance as dynamic, so CreateOperation wraps the given object in a
            // DynamicOperation instead of constructing OpType.
            this._isDynamicOperation = true;
            this._uiContext = uiContext;

            this._prefStringValue = null;

            DetermineAttributes();
        }

        /// <summary>
        /// Groups attributes by exact runtime type and keeps their order within each group. A
        /// lookup by a base attribute type therefore does not find instances of derived attribute
        /// classes.
        /// </summary>
        private Dictionary<Type, List<Attribute>> makeAttributeDictionary(IEnumerable<Attribute> metadataAttributes)
        {
            Dictionary<Type, List<Attribute>> dictionary = new Dictionary<Type, List<Attribute>>();
            foreach (Attribute attribute in metadataAttributes)
            {
                try
                {
                    dictionary.GetOrCreateValue(attribute.GetType()).Add(attribute);
                }
                catch (ArgumentException e)
                {
                    // The ArgumentException is rethrown with the attribute and the metadata type
                    // in its message; the original exception is not attached as an inner
                    // exception.
                    throw new ArgumentException(String.Format("Error adding attribute {0} for type {1}: {2}", attribute, this._type, e.Message));
                }
            }
            return dictionary;
        }

        #endregion

        #region Public Interface

        internal string ImageName
        {
            get { return _imageName; }
        }
        /// <summary>
        /// Settable so that callers can replace the image a builder resolved.
        /// </summary>
        internal Image Image
        {
            get { return _image; }
            set { this._image = value; }
        }
        internal Type OpType
        {
            get { return _type; }
        }
        internal Keys ShortcutKeys
        {
            get { return _shortcutKey; }
            set { _shortcutKey = value; }
        }
        internal bool AllowNestedOperations
        {
            get { return _allowNestedOperations; }
            set { _allowNestedOperations = value; }
        }
        /// <summary>
        /// Read-time mapping: AlwaysTrue and AlwaysFalse are fixed, Default returns the negation of
        /// OptionsHelper.DisableUIWithBackgroundTransaction, and AgainstDefault returns it
        /// unchanged; unknown values behave like Default. Example: with that option on, Default
        /// yields false and AgainstDefault yields true.
        /// </summary>
        internal bool IsNestableOperation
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
                        return !OptionsHelper.DisableUIWithBackgroundTransaction;

                    case GuiOpNestableOption.AgainstDefault:
                        return OptionsHelper.DisableUIWithBackgroundTransaction;
                    default:
                        return !OptionsHelper.DisableUIWithBackgroundTransaction;
                }
            }
            // Assigning a value discards Default or AgainstDefault, so later changes to the global
            // option no longer affect this operation.
            set { _isNestableOperation = value ? GuiOpNestableOption.AlwaysTrue : GuiOpNestableOption.AlwaysFalse; }
        }
        
        internal bool DisplayOnContextMenu
        {
            get { return _displayOnContextMenu; }
        }
        internal bool DisplayOnMenuBar
        {
            get { return _displayOnMenuBar; }
        }
        
        internal bool IsMenu
        {
            get { return _isMenu; }
        }
        internal bool IsMenuItem
        {
            get { return _isMenuItem; }
        }

        internal float MenuPriorityValue
        {
            get { return _menuPriorityValue; }
        }
	
        internal float ContextMenuPriorityValue
        {
            get { return _contextMenuPriorityValue; }
        }
        
        internal float ToolBarPriorityValue
        {
            get { return _toolBarPriorityValue; }
        }

        internal float ToolBoxItemPriorityValue
        {
            get { return _toolBoxItemPriorityValue; }
        }
	        
        internal bool IsDefault
        {
            get { return _isDefault; }
        }
        internal string Name
        {
            get { return _entryName; }
        }
        internal bool TranslateName
        {
            get { return _translateName; }
            set { _translateName = value; }
        }
        /// <summary>
        /// Order of precedence: explicit display text, then the localized name when TranslateName
        /// is set, then the raw name. Both name forms pass through
        /// OptionsHelper.AddTextForFeatureLevel with FeatureName, whose getter may read the
        /// VisibilityAttribute on first use.
        /// </summary>
        internal string DisplayText
        {
            get 
            {
                if (!String.IsNullOrEmpty(_displayText))
                {
                    return _displayText;
                }
                if (TranslateName)
                {
                    //If we add too many of these to the context menu, it can slow down the
                    //dynamic menu activation time
                    return OptionsHelper.AddTextForFeatureLevel(Message.FormatWithContext(this.OpType.Assembly, this.Name), this.FeatureName);
                }
                else
                {
                    return OptionsHelper.AddTextForFeatureLevel(this.Name, this.FeatureName);
                }
            }
        }
        /// <summary>
        /// Localized against the operation type's assembly on every read. A null or empty tool tip
        /// gives string.Empty, never null.
        /// </summary>
        internal string ToolBarToolTip
        {
            get
            {
                if (this._toolBarToolTip != null && this._toolBarToolTip.Length > 0)
                {
                    return Message.FormatWithContext(this.OpType.Assembly, this._toolBarToolTip);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        internal bool DisplayToolBarButtonText
        {
            get { return _displayToolBarButtonText; }
        }
        internal string ToolBarGroup
        {
            get { return _toolBarGroup; }
        }
        internal string ToolBoxItemGroup
        {
            get { return _toolBoxItemGroup; }
        }
        internal bool DisplayOnToolBar
        {
            get { return _displayOnToolBar; }
        }
        internal bool DisplayOnPodToolBar
        {
            get { return _displayOnPodToolbar; }
        }
        internal bool DisplayOnQuickAccessBar
        {
            get { return _displayOnQuickAccessBar; }
        }
        internal bool IsToolBoxItem
        {
            get { return _isToolBoxItem; }
        }
        internal bool IsToolBar
        {
            get { return _isToolBar; }
        }
        internal bool ShowInToolBarsMenu
        {
            get { return _showInToolBarsMenu; }
        }
        internal bool IsToolBarDropDownButton
        {
            get { return _isToolBarDropDownButton; }
        }
        internal bool IsToolBarComboBox
        {
            get { return _isToolBarComboBox; }
        }
        internal string ContextMenuName
        {
            get { return _contextMenu; }
        }
        internal List<string> ContextMenuLocation
        {
            get { return _contextMenuLocation; }
        }
        internal List<string> MenuLocation
        {
            get { return _menuLocation; }
        }
        internal List<string> ButtonMenuLocation
        {
            get { return _buttonMenuLocation; }
        }
        internal bool GuiOperationAttributeSpecified
        {
            get { return _guiOperationAttribute; }
        }
        internal bool Checkable
        {
            get { return _prefCheckable; }
        }
        internal bool Checked
        {
            get { return _prefChecked; }
        }
        internal GuiOperationContext UiContext
        {
            get { return _uiContext; }
            set { _uiContext = value; }
        }
        internal bool WorkWithReadOnlyEntity
        {
            get { return _workWithReadOnlyEntity; }
            set { _workWithReadOnlyEntity = value; }
        }
        /// <summary>
        /// The setter rejects any non-null type not assignable to GuiOperationArgs with
        /// ArgumentException; assigning null clears the value.
        /// </summary>
        public Type ArgsType
        {
            get
            {
                return _argsType;
            }
            set
            {
                if (value != null && !typeof(GuiOperationArgs).IsAssignableFrom(value))
                {
                    // UI 2.0 Contract Violation
                    throw new ArgumentException("ArgsType must be type of GuiOperationArgs.");
                }

                this._argsType = value;
            }
        }

        internal bool IsDynamicOperation
        {
            get { return _isDynamicOperation; }
        }
        internal Dictionary<string, GuiPreference> GuiPreferences
        {
            get { return _guiPrefs; }
        }
        /// <summary>
        /// Setting runs SetBoolValues, which updates the checkable, checked and value-kind flags
        /// from the new bits.
        /// </summary>
        internal AttributePreferences Preferences
        {
            get { return _preferences; }
            set { _preferences = value; SetBoolValues(); }
        }
        internal List<string> StringListValue
        {
            get { return _prefStringValue; }
        }
        /// <summary>
        /// Returns the first element of the string list, or null when no list is stored; an empty
        /// list throws ArgumentOutOfRangeException.
        /// </summary>
        internal string StringValue
        {
            get
            {
                if (_prefStringValue != null)
                {
                    return _prefStringValue[0];
                }
                return null;
            }
        }
        internal bool IsStringValue
        {
            get { return _prefIsStringValue; }
        }
        internal bool IsStringListValue
        {
            get { return _prefIsStringListValue; }
        }
        internal bool HasPreferences
        {
            get
            {
                return _hasPreferences;
            }
        }
        internal string PreferenceID
        {
            get { return _preferenceID; }
            set { _preferenceID = value; }
        }

        internal OpClass OpClass
        {
            get { return _opClass; }
            private set { _opClass = value; }
        }
        internal bool IsStaticPreference
        {
            get { return _prefIsStatic; }
        }
        /// <summary>
        /// When _options is zero, reads the VisibilityAttribute first. With no such attribute
        /// _options stays zero, so each read repeats the lookup and returns whatever the field
        /// already holds.
        /// </summary>
        internal bool DefaultVisibility
        {
            get
            {
                if (_options == 0)
                {
                    DetermineVisibility();
                }
                return _opDefaultVisibility;
            }
        }
        internal bool DefaultEnabling
        {
            get
            {
                if (_options == 0)
                {
                    DetermineVisibility();
                }
                return _opDefaultEnabling;
            }
        }
        internal bool UseCallback
        {
            get
            {
                if (_options == 0)
                {
                    DetermineVisibility();
                }
                return _opUseCallback;
            }
        }
        internal bool BetaOperation
        {
            get
            {
                if (_options == 0)
                {
                    DetermineVisibility();
                }
                return _opBetaOperation;
            }
        }
        /// <summary>
        /// FeatureName has no source other than DetermineVisibility, so it stays null for entries
        /// whose options were set by a builder or that carry no VisibilityAttribute.
        /// </summary>
        internal string FeatureName
        {
            get
            {
                if (_options == 0)
                {
                    DetermineVisibility();
                }
                return _featureName;
            }
        }

        /// <summary>
        /// Computed on every read; DetermineFeatureEnabled caches feature states process-wide.
        /// </summary>
        internal bool FeatureEnabled
        {
            get { return DetermineFeatureEnabled(); }
        }

        internal WorkspaceApplicabilityOption Workspace
        {
            get { return _workspace; }
        }
        internal List<string> ApplicableTabSource
        {
            get { return _tabSources; }
        }
        internal List<string> ViewNames
        {
            get { return _viewNames; }
        }
        /// <summary>
        /// Built lazily from OpType; the result is kept for the life of this instance.
        /// </summary>
        internal SelectionMetaData SelectionMetaData
        {
            get
            {
                if (_selectionMetaData == null)
                {
                    _selectionMetaData = DetermineSelectionMetaData();
                }
                return _selectionMetaData;
            }
        }

        #endregion

        #region GuiItemCallback
        /// <summary>
        /// All three overloads forward to the GuiOperationContext with this metadata as the sender,
        /// so UiContext must be non-null when they are called.
        /// </summary>
        internal void GuiItemCallback(GuiInformationContext context)
        {
            _uiContext.GuiItemCallBack(context, this);
        }

        internal void GuiItemCallback(GuiInformationContext context, GuiOperationArgs args)
        {
            _uiContext.GuiItemCallBack(context, this, args);
        }

        internal void GuiItemCallback<T>(GuiInformationContext context, T args) where T : GuiOperationArgs
        {
            _uiContext.GuiItemCallBack<T>(context, this, args); 
        }

        #endregion

        #region Internal Support Methods

        /// <summary>
        /// Converts _options into the four default flags. A failed validation forces all four
        /// false. Otherwise, unless the NoneFound bit is set, each on/off pair is compared: one bit
        /// set chooses true or false, neither set gives false, and both set logs an error and
        /// leaves the earlier value. With NoneFound set, the flags are left untouched.
        /// </summary>
        private void AssignOptionsToVars()
        {
            // First off, if you aren't valid, then I won't set you visible
            if (!DetermineValidation())
            {
                _opDefaultVisibility = false;
                _opDefaultEnabling = false;
                _opUseCallback = false;
                _opBetaOperation = false;
            }
            else
            {
                int onBits, offBits;
                // Worked example: _options = InitialVisibilityOn | UseCallback gives visibility
                // true, enabling false because neither enabling bit is set, callback true and beta
                // false.
                if ((_options & AttributeOptions.NoneFound) == 0)
                {
                    onBits = (int)(_options & AttributeOptions.InitialVisibilityOn);
                    offBits = (int)(_options & AttributeOptions.InitialVisibilityOff);

                    if (onBits > 0 && offBits > 0)
                    {
                        Console.WriteLine("!Invalid Visibility Attribute Values");
                    }
                    else if (onBits > offBits)
                    {
                        _opDefaultVisibility = true;
                    }
                    else
                    {
                        _opDefaultVisibility = false;
                    }

                    // The onBits and offBits locals are reused here for the enabling
                    // bits. The rules are the same as for visibility.
                    onBits = (int)(_options & AttributeOptions.InitialEnablingOn);
                    offBits = (int)(_options & AttributeOptions.InitialEnablingOff);

                    if (onBits > 0 && offBits > 0)
                    {
                        Console.WriteLine("!Invalid Enabling Atrribute Values");
                    }
                    else if (onBits > offBits)
                    {
                        _opDefaultEnabling = true;
                    }
                    else
                    {
                        _opDefaultEnabling = false;
                    }

                    // These two are single bits, read directly with no on/off pairing.
                    _opUseCallback = ((int)(_options & AttributeOptions.UseCallback)) > 0;
                    _opBetaOperation = ((int)(_options & AttributeOptions.BetaOperation)) > 0;
                    
                }
                    
            }

        }

        // DetermineAttributes
        // methods to find all instances of certain atrribute types
        private void DetermineAttributes()
        {
            // Runs first because every later step depends on _guiOperationAttribute. Without a
            // GuiOperationAttribute, none of the menu, toolbar, preference, state or view
            // attributes are read, and ViewNames stays null.
            DetermineGuiOperationProperties();

            if (_guiOperationAttribute)
            {
                //Get MenuAttributes
                object[] attrs;
                // MenuAttribute takes precedence over MenuEntryAttribute and only one of them is
                // processed. The helper it calls relies on _isMenu and _displayOnMenuBar having
                // been set just before.
                attrs = GetCustomAttributes(typeof(MenuAttribute));
                
                if (attrs.Length == 0)
                {
                    attrs = GetCustomAttributes(typeof(MenuEntryAttribute));

                    if (attrs.Length == 0)
                    {
                        this._displayOnMenuBar = false;
                    }
                    else
                    {
                        this._isMenu = false;
                        this._displayOnMenuBar = true;

                        DetermineMenuEntryProperties();
                    }
                }
                else
                {
                    this._isMenu = true;
                    this._displayOnMenuBar = true;

                    DetermineMenuProperties();
                }

                //Get ContextMenu
                attrs = GetCustomAttributes(typeof(ContextMenuAttribute));

                // Context menus use the same precedence. Because this step also writes _isMenu, a
                // type with both a MenuAttribute and a ContextMenuEntryAttribute ends with _isMenu
                // false.
                if (attrs.Length == 0)
                {
                    attrs = GetCustomAttributes(typeof(ContextMenuEntryAttribute));

                    if (attrs.Length == 0)
                    {
                        this._displayOnContextMenu = false;
                    }
                    else
                    {
                        this._isMenu = false;
                        this._displayOnContextMenu = true;

                        DetermineContextMenuEntryProperties();
                    }
                }
                else
                {
                    this._isMenu = true;
                    this._displayOnContextMenu = true;

                    DetermineContextMenuProperties();
                }

                //Get ToolbarItems
                this._displayOnToolBar = false;

                // ToolbarAttribute is handled on its own and does not set _displayOnToolBar. The
                // button kinds below are tried in order until one leaves _displayOnToolBar true.
                attrs = GetCustomAttributes(typeof(ToolbarAttribute));
                if (attrs.Length != 0)
                {
                    DetermineToolBarProperties();
                }

                // Each toolbar helper copies ShowOnMainToolbar into _displayOnToolBar, so a kind
                // whose attribute has ShowOnMainToolbar false lets the next kind in the chain be
                // tried.
                attrs = GetCustomAttributes(typeof(ToolbarButtonAttribute));
                if (attrs.Length != 0)
                {
                    this._displayOnToolBar = true;
                    DetermineToolBarButtonProperties();
                }

                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarDropDownButtonAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarDropDownButtonProperties();
                    }
                }

                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarButtonMenuAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarButtonMenuProperties();
                    }
                }

                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarButtonMenuEntryAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarButtonMenuEntryProperties();
                    }
                } 

                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarComboBoxAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarComboBoxProperties();
                    }
                }               
              
                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarDropDownButtonAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarDropDownButtonProperties();
                    }
                }

                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarButtonMenuAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarButtonMenuProperties();
                    }
                }

                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarButtonMenuEntryAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarButtonMenuEntryProperties();
                    }
                }

                if (this._displayOnToolBar == false)
                {
                    attrs = GetCustomAttributes(typeof(ToolbarComboBoxAttribute));
                    if (attrs.Length != 0)
                    {
                        this._displayOnToolBar = true;
                        DetermineToolBarComboBoxProperties();
                    }
                }
               
                // A ToolboxItemAttribute adds a toolbox group and priority independently of the
                // toolbar and menu outcome.
                this._isToolBoxItem = false;

                attrs = GetCustomAttributes(typeof(ToolboxItemAttribute));
                if (attrs.Length != 0)
                {
                    this._isToolBoxItem = true;
                    DetermineToolBoxItemProperties();
                }

                this._isTypedOperation = false;

                // A TypedActionAttribute marks the operation as typed and may supply its ArgsType.
                attrs = GetCustomAttributes(typeof(TypedActionAttribute));
                if (attrs.Length != 0)
                {
                    this._isTypedOperation = true;
                    DetermineTypedGuiOpProperties();
                }

                //Get the Preferences
                attrs = GetCustomAttributes(typeof(PreferencesAttribute));

                // Without a PreferencesAttribute the preferences become NoneFound, which makes
                // SetBoolValues do nothing for this instance.
                if (attrs.Length == 0)
                {
                    this._hasPreferences = false;
                    this._preferences = AttributePreferences.NoneFound;
                }
                else
                {
                    this._hasPreferences = true;
                    DeterminePreferences();
                }

                //Get state info
                attrs = GetCustomAttributes(typeof(StateAttribute));
                // A StateAttribute only changes OpClass; without one, OpClass keeps its default.
                if (attrs.Length != 0)
                {
                    DetermineState();
                }
                // View names are read last among the attributes, so the dynamic attribute manager
                // then sees a fully populated instance.
                DetermineViewNames();
                // Dynamic Gui Attributes
                DetermineDynamicGuiAttributes();
            }
        }

        /// <summary>
        /// Reads the first TypedActionAttribute and writes its ArgsType straight to the backing
        /// field; the interface check that follows only happens in DEBUG builds.
        /// </summary>
        private void DetermineTypedGuiOpProperties()
        {
            TypedActionAttribute attr;
            object[] attrs = GetCustomAttributes(typeof(TypedActionAttribute));

            if (attrs.Length == 0)
            {
                // UI 2.0 Contract Violation
                throw new InvalidOperationException("TypedActionAttribute Expected");
            }
            attr = (TypedActionAttribute)attrs[0];
            if (attr.ArgsType != null)
            {
                _argsType = attr.ArgsType;
                this.CheckTypedArgCompatibility();
            }
            
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method only happen in builds that
        /// define DEBUG.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void CheckTypedArgCompatibility()
        {
            // Finds the generic interface by its simple name IGuiOperation`1, then requires its
            // type argument to accept _argsType. Example: an operation implementing
            // IGuiOperation<GuiOperationArgs> accepts any subclass of GuiOperationArgs as
            // ArgsType.
            Type tGuiOp = this._type.GetInterface(typeof(IGuiOperation<>).Name);
            if (tGuiOp == null)
            {
                // UI 2.0 Contract Violation
                throw new InvalidCastException("The GuiOperation " + this._type.Name + " does not implement ITGuiOperation<" + this._argsType.Name + "> as required by its TypedAction attribute.");
            }
            else if (!tGuiOp.IsGenericType || !tGuiOp.GetGenericArguments()[0].IsAssignableFrom(this._argsType))
            {
                // UI 2.0 Contract Violation
                throw new InvalidCastException("The GuiOperation " + this._type.Name + " does not implement IGuiOperation<" + this._argsType.Name + "> as required by its TypedAction attribute.");
            }
        }

        /// <summary>
        /// Reads the group and priority from the first ToolboxItemAttribute; an attribute whose
        /// Created is false is rejected with InvalidOperationException.
        /// </summary>
        private void DetermineToolBoxItemProperties()
        {
            ToolboxItemAttribute attr;
            object[] attrs = GetCustomAttributes(typeof(ToolboxItemAttribute));

            if (attrs.Length == 0)
            {
                // UI 2.0 Contract Violation
                throw new InvalidOperationException(SystemMessage.Format("ToolboxItemAttribute Expected"));
            }
            attr = (ToolboxItemAttribute)attrs[0];

            if (attr.Created)
            {
                _toolBoxItemGroup = attr.GroupName;
                _toolBoxItemPriorityValue = attr.Priority;
            }
            else
            {
                // UI 2.0 Contract Violation
                throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToolboxItemAttribute"));
            }
        }

        /// <summary>
        /// Only the first GuiOperationAttribute counts, and its name, image, shortcut and nesting
        /// values are copied only when EntryName is non-null. The attribute's presence alone still
        /// sets _guiOperationAttribute.
        /// </summary>
        private void DetermineGuiOperationProperties()
        {
            _guiOperationAttribute = false;      // turn on below

            object[] attrs = GetCustomAttributes(typeof(GuiOperationAttribute));
            if (attrs.Length != 0)
            {
                GuiOperationAttribute attr = (GuiOperationAttribute)attrs[0];
                if (attr.EntryName != null)
                {
                    _entryName = attr.EntryName;
                    _imageName = attr.ImageName;
                    _shortcutKey = attr.ShortcutKeys;
                    _allowNestedOperations = attr.AllowNestedOperations;
                    // Copying the raw option rather than using the IsNestableOperation setter
                    // keeps Default and AgainstDefault tied to the global option.
                    _isNestableOperation = attr.NestableOperationOption;
            	}

                _guiOperationAttribute = true; // signifies we found a GuiOperationAttribute subclass (or lack of)
            }
        }

        /// <summary>
        /// Called as the final step by DetermineAttributes and by the full BuildContextMenuEntry
        /// overload.
        /// </summary>
        private void DetermineDynamicGuiAttributes()
        {
            DynamicGuiAttributesManager.Instance.DetermineAttributes(this);
        }

        /// <summary>
        /// The guard matches the state DetermineAttributes sets just before the call, so the helper
        /// does nothing when called in any other state.
        /// </summary>
        private void DetermineContextMenuEntryProperties()
        {
            if (this._isMenu == false && _displayOnContextMenu)
            {
                ContextMenuEntryAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(ContextMenuEntryAttribute));
                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("ContextMenuEntryAttribute Expected"));
                }
                attr = (ContextMenuEntryAttribute)attrs[0];

                if (attr.Created)
                {
                    // Context menu paths are localized against the operation type's assembly;
                    // IsDefault is read only from the entry attribute.
                    _contextMenuLocation = LocalizeMenuLocation(attr.MenuLocation, this._type.Assembly);
                    _contextMenuPriorityValue = attr.Priority;
                    _isDefault = attr.IsDefault;
                    _contextMenu = attr.ContextMenuName;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ContextMenuEntryAttribute"));
                }
            }
        }

        /// <summary>
        /// Same as the entry variant but for a context menu container; no IsDefault is read.
        /// </summary>
        private void DetermineContextMenuProperties()
        {
            if (this._isMenu == true && _displayOnContextMenu)
            {
                ContextMenuAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(ContextMenuAttribute));

                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("ContextMenuAttribute Expected"));
                }
                attr = (ContextMenuAttribute)attrs[0];

                if (attr.Created)
                {
                    _contextMenuLocation = LocalizeMenuLocation(attr.MenuLocation, this._type.Assembly);
                    _contextMenuPriorityValue = attr.Priority;
                    _contextMenu = attr.ContextMenuName;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ContextMenuAttribute"));
                }

            }
        }

        /// <summary>
        /// Menu bar locations are stored exactly as the attribute gives them, without localization.
        /// </summary>
        private void DetermineMenuEntryProperties()
        {
            if (this._isMenu == false && _displayOnMenuBar)
            {
                MenuEntryAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(MenuEntryAttribute));
                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("MenuEntryAttribute Expected"));
                }
                attr = (MenuEntryAttribute)attrs[0];

                if (attr.Created)
                {
                    _menuLocation = attr.MenuLocation;
                    _menuPriorityValue = attr.Priority;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid MenuEntryAttribute"));
                }
            }
        }

        private void DetermineMenuProperties()
        {
            if (this._isMenu == true && _displayOnMenuBar)
            {
                MenuAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(MenuAttribute));

                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("MenuAttribute Expected"));
                }
                attr = (MenuAttribute)attrs[0];

                if (attr.Created)
                {
                    // Declaring a menu forces the operation to be nestable regardless of the
                    // global option.
                    this.IsNestableOperation = true;

                    _menuLocation = attr.MenuLocation;
                    _menuPriorityValue = attr.Priority;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid MenuAttribute"));
                }
            }
        }

        /// <summary>
        /// Marks this as a toolbar definition and forces nesting on; it does not by itself make the
        /// entry display on a toolbar.
        /// </summary>
        private void DetermineToolBarProperties()
        {
            ToolbarAttribute attr;
            object[] attrs = GetCustomAttributes(typeof(ToolbarAttribute));

            if (attrs.Length == 0)
            {
                // UI 2.0 Contract Violation
                throw new InvalidOperationException(SystemMessage.Format("ToolbarAttribute Expected"));
            }
            attr = (ToolbarAttribute)attrs[0];

            if (attr.Created)
            {
                this._isToolBar = true;
                this.IsNestableOperation = true;
                this._showInToolBarsMenu = attr.ShowInToolBarsMenu;
                this._toolBarPriorityValue = attr.Priority;
            }
            else
            {
                // UI 2.0 Contract Violation
                throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToolbarAttribute"));
            }
        }

        /// <summary>
        /// Copies the first ToolbarButtonAttribute. _displayOnToolBar ends equal to
        /// ShowOnMainToolbar, so a button shown only on the pod or quick access bar leaves it false
        /// and lets the later toolbar kinds be tried.
        /// </summary>
        private void DetermineToolBarButtonProperties()
        {
            if (this._displayOnToolBar == true)
            {
                ToolbarButtonAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(ToolbarButtonAttribute));

                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("ToolbarButtonAttribute Expected"));
                }
                attr = (ToolbarButtonAttribute)attrs[0];

                if (attr.Created)
                {
                    _toolBarGroup = attr.GroupName;
                    _toolBarPriorityValue = attr.Priority;
                    _toolBarToolTip = attr.ToolTipText;
                    _displayToolBarButtonText = attr.ShowText;
                    _isToolBarDropDownButton = false;
                    _displayOnPodToolbar = attr.ShowOnPodToolbar;
                    _displayOnToolBar = attr.ShowOnMainToolbar;
                    _displayOnQuickAccessBar = attr.ShowOnQuickAccessBar;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToolbarButtonAttribute"));
                }

            }
        }

        /// <summary>
        /// Copies the first drop-down attribute and marks the entry as a drop-down button; pod and
        /// quick access flags are not read here.
        /// </summary>
        private void DetermineToolBarDropDownButtonProperties()
        {
            if (this._displayOnToolBar == true)
            {
                ToolbarDropDownButtonAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(ToolbarDropDownButtonAttribute));
                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("ToolbarButtonAttribute Expected"));
                }
                attr = (ToolbarDropDownButtonAttribute)attrs[0];

                if (attr.Created)
                {
                    _toolBarGroup = attr.GroupName;
                    _toolBarPriorityValue = attr.Priority;
                    _toolBarToolTip = attr.ToolTipText;
                    _displayToolBarButtonText = attr.ShowText;
                    _displayOnToolBar = attr.ShowOnMainToolbar;
                    _isToolBarDropDownButton = true;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToolbarButtonAttribute"));
                }

            }
        }

        /// <summary>
        /// Marks the entry as a combo box and, like the other kinds, replaces _displayOnToolBar
        /// with ShowOnMainToolbar.
        /// </summary>
        private void DetermineToolBarComboBoxProperties()
        {
            if (this._displayOnToolBar == true)
            {
                ToolbarComboBoxAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(ToolbarComboBoxAttribute));

                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("ToolbarComboBoxAttribute Expected"));
                }
                attr = (ToolbarComboBoxAttribute)attrs[0];

                if (attr.Created)
                {
                    _toolBarGroup = attr.GroupName;
                    _toolBarPriorityValue = attr.Priority;
                    _toolBarToolTip = attr.ToolTipText;
                    _displayOnToolBar = attr.ShowOnMainToolbar;
                    _isToolBarComboBox = true;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToolbarComboBoxAttribute"));
                }
            }
        }

        /// <summary>
        /// A toolbar button menu takes its own location list and sets _isMenu, which can overwrite
        /// the value chosen by the menu and context menu steps.
        /// </summary>
        private void DetermineToolBarButtonMenuProperties()
        {
            if (this._displayOnToolBar == true)
            {
                ToolbarButtonMenuAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(ToolbarButtonMenuAttribute));

                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("ToolbarButtonMenuAttribute Expected"));
                }
                attr = (ToolbarButtonMenuAttribute)attrs[0];

                if (attr.Created)
                {
                    _buttonMenuLocation = attr.MenuLocation;
                    _toolBarPriorityValue = attr.Priority;
                    _toolBarGroup = attr.GroupName;
                    _displayOnToolBar = attr.ShowOnMainToolbar;

                    this._isMenu = true;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToolbarButtonMenuAttribute"));
                }
            }
        }

        /// <summary>
        /// An entry inside a toolbar button menu; among the attribute-driven paths, this is the
        /// only one that sets _isMenuItem.
        /// </summary>
        private void DetermineToolBarButtonMenuEntryProperties()
        {
            if (this._displayOnToolBar == true)
            {
                ToolbarButtonMenuEntryAttribute attr;
                object[] attrs = GetCustomAttributes(typeof(ToolbarButtonMenuEntryAttribute));

                if (attrs.Length == 0)
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("ToolbarButtonMenuEntryAttribute Expected"));
                }
                attr = (ToolbarButtonMenuEntryAttribute)attrs[0];

                if (attr.Created)
                {
                    _buttonMenuLocation = attr.MenuLocation;
                    _toolBarPriorityValue = attr.Priority;
                    _toolBarGroup = attr.GroupName;
                    _displayOnToolBar = attr.ShowOnMainToolbar;

                    this._isMenuItem = true;
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToolbarButtonMenuEntryAttribute"));
                }
            }
        }

        /// <summary>
        /// Creates a new _viewNames list but appends to _tabSources. With no
        /// ApplicableViewAttribute the list holds the single entry allviews. An attribute with an
        /// empty ViewName adds no view name but still sets Workspace and tab sources, and the last
        /// attribute's Workspace wins.
        /// </summary>
        private List<string> DetermineViewNames()
        {
            object[] attrs;
            attrs = GetCustomAttributes(typeof(ApplicableViewAttribute));
            this._viewNames = new List<string>();
            if (attrs.Length == 0)
            {
                this._viewNames.Add("allviews");
            }
            else
            {
                foreach (ApplicableViewAttribute attr in attrs)
                {
                    if (string.IsNullOrEmpty(attr.ViewName) == false)
                    {
                        this._viewNames.Add(attr.ViewName);
                    }
                    this._workspace = attr.Workspace;
                    if (string.IsNullOrEmpty(attr.TabSourceType) == false)
                    {
                        // Empty parts between separators are dropped. Example: a TabSourceType
                        // that splits into two non-empty parts and one empty part adds two tab
                        // sources.
                        foreach (string tabSource in attr.TabSourceType.Split(ApplicableViewAttribute.TabSourceSeparator,StringSplitOptions.RemoveEmptyEntries))
                        {
                            this._tabSources.Add(tabSource);
                        }
                    }
                }
            }
            return this._viewNames;
        }

        private string DetermineFeatureName()
        {
            object[] attrs;
            attrs = GetCustomAttributes(typeof(VisibilityAttribute));
            if (attrs.Length == 0)
            {
                return String.Empty;
            }
            VisibilityAttribute attr = (VisibilityAttribute)attrs[0];
            return attr.Feature;
        }

        /// <summary>
        /// Static cache shared by all instances: each feature's state is fetched once per process,
        /// so later changes reported by Features.Current are not seen here.
        /// </summary>
        private static Dictionary<string, Melmedex.Utilities.FeatureState> _featureStates = new Dictionary<string, Melmedex.Utilities.FeatureState>();

        /// <summary>
        /// An operation with no feature name is not gated and always counts as enabled.
        /// </summary>
        private bool DetermineFeatureEnabled()
        {
            if (string.IsNullOrEmpty(FeatureName))
            {
                return true;
            }

            Melmedex.Utilities.FeatureState currentFeatureState;
            if (!_featureStates.TryGetValue(FeatureName, out currentFeatureState))
            {
                currentFeatureState = Melmedex.Utilities.Features.Current.GetFeatureState(FeatureName);
                // The fetched state is stored before returning, so the next call with the same
                // name skips Features.Current.
                _featureStates.Add(FeatureName, currentFeatureState);
            }
            return currentFeatureState.IsEnabled;
            
        }

        /// <summary>
        /// Loads the first VisibilityAttribute into _options and _featureName and recomputes the
        /// default flags. With no attribute it returns NoneFound without storing it, leaving
        /// _options unchanged.
        /// </summary>
        private AttributeOptions DetermineVisibility()
        {
            object[] attrs;
            attrs = GetCustomAttributes(typeof(VisibilityAttribute));

            if (attrs.Length == 0)
            {
                return AttributeOptions.NoneFound;
            }
            VisibilityAttribute attr = (VisibilityAttribute)attrs[0];

            _options = attr.Options;
            _featureName = attr.Feature;
            AssignOptionsToVars();
            return _options;
        }

        /// <summary>
        /// ValidationHelper.Evaluate runs only on the first call; afterwards the cached result is
        /// returned.
        /// </summary>
        private bool DetermineValidation()
        {
            if (!_isValidated)
            {
                _opDefaultValidation = ValidationHelper.Evaluate(_type);
                // Mark as validated
                _isValidated = true;
            }

            return _opDefaultValidation;
        }

        /// <summary>
        /// Builds selection data from OpType on every call; the SelectionMetaData property caches
        /// the result.
        /// </summary>
        private SelectionMetaData DetermineSelectionMetaData()
        {
            return SelectionMetaData.BuildSelectionMetaDataFromType(this._type);
        }

        private List<Type> DetermineEnablingToggleTypes()
        {
            List<Type> list = new List<Type>();

            object[] attrs = GetCustomAttributes(typeof(ToggleEnablingAttribute));
            foreach (ToggleEnablingAttribute attr in attrs)
            {
                if (attr.ToggleType != null)
                {
                    list.Add(attr.ToggleType);
                }
                else
                {
                    // UI 2.0 Contract Violation
                    throw new InvalidOperationException(SystemMessage.Format("Invalid operation type " + this._type.ToString() + ": invalid ToggleEnablingAttribute"));
                }
            }

            return list;
        }

        /// <summary>
        /// Each PreferencesAttribute with a PreferenceID becomes a GuiPreference keyed by that ID,
        /// and a repeated ID throws from Dictionary.Add. The instance-level PreferenceID and
        /// preference flags end up with the last such attribute. A text-value preference takes the
        /// first element of StringListValue, so that list must be non-empty.
        /// </summary>
        private void DeterminePreferences()
        {
            if (_hasPreferences)
            {
                object[] attrs;
                attrs = GetCustomAttributes(typeof(PreferencesAttribute));

                foreach (PreferencesAttribute attr in attrs)
                {
                    if (attr.PreferenceID != null)
                    {
                        GuiPreference pref = GuiPreference.Create(attr.PreferenceID, attr.Preferences);
                        this._guiPrefs.Add(pref.PreferenceID, pref);

                        if (pref.IsStringListValue)
                        {
                            pref.StringListValue = attr.StringListValue;
                        }
                        else if (pref.IsStringValue)
                        {
                            pref.StringValue = attr.StringListValue[0];
                        }
                        PreferenceID = attr.PreferenceID;
                        _preferences = attr.Preferences;
                        SetBoolValues();
                    }
                }
            }
        }

        /// <summary>
        /// The last StateAttribute with an OpClass other than None wins; None entries are skipped.
        /// </summary>
        private void DetermineState()
        {
            object[] attrs;
            attrs = GetCustomAttributes(typeof(StateAttribute));
            {
                foreach (StateAttribute attr in attrs)
                {
                    if (attr.OpClass != OpClass.None)
                    {
                        this._opClass = attr.OpClass;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while NoneFound is set. Checkable and InitiallyChecked are recomputed on
        /// each call, while Static, TextValue and TextListValue are only ever switched on and then
        /// stay set. Example: Checkable|InitiallyChecked makes the entry checkable and checked.
        /// </summary>
        private void SetBoolValues()
        {
            if ((_preferences & AttributePreferences.NoneFound) == 0)
            {
                if (((int)(_preferences & AttributePreferences.Checkable)) > 0)
                {
                    _prefCheckable = true;
                }
                else
                {
                    _prefCheckable = false;
                }

                if (((int)(_preferences & AttributePreferences.InitiallyChecked)) > 0)
                {
                    _prefChecked = true;
                }
                else
                {
                    _prefChecked = false;
                }

                if (((int)(_preferences & AttributePreferences.Static)) > 0)
                {
                    _prefIsStatic = true;
                }
                if (((int)(_preferences & AttributePreferences.TextValue)) > 0)
                {
                    _prefIsStringValue = true;
                }
                if (((int)(_preferences & AttributePreferences.TextListValue)) > 0)
                {
                    _prefIsStringListValue = true;
                }

            }
        }
        #endregion
        /// <summary>
        /// Gets the Inner Operation of the Dynamic Operation
        /// </summary>
        internal IGuiOperation InnerOperation
        {
            // Returns null for operations built from a type, which create their instances through
            // OpType instead.
            get
            {
                if (IsDynamicOperation)
                {
                    return this._innerOperation;
                }
                return null;
            }
        }
        /// <summary>
        /// Creates an instance of the Gui Operation. This calls the constructor of the type.
        /// </summary>
        /// <returns>An instance of the Gui operation described by the metaData</returns>
        internal object CreateInstance()
        {
            // Dynamic entries get a fresh DynamicOperation around the same inner operation object
            // each time; other types are built through their parameterless constructor.
            if (IsDynamicOperation)
            {
                return new DynamicOperation() { InnerOperation = this._innerOperation };
            }
            return Activator.CreateInstance(OpType);
        }

        /// <summary>
        /// Creates and instance of the Gui operation described by this object 
        /// and casts it to the IGuiOperation interface.
        /// </summary>
        /// <returns>the instance of the GuiOperation specified by this object</returns>
        internal IGuiOperation CreateOperation()
        {
            if (IsDynamicOperation)
            {
                return new DynamicOperation() { InnerOperation = this._innerOperation };
            }

            // The as cast yields null when OpType does not implement IGuiOperation.
            return Activator.CreateInstance(OpType) as IGuiOperation;
        }

        /// <summary>
        /// Creates and instance of the Gui operation described by this object 
        /// and casts it to the IGuiOperationContainer interface.
        /// </summary>
        /// <returns>the instance of the IGuiOperationContainer specified by this object</returns>
        internal IGuiOperationContainer CreateOperationContainer()
        {
            if (IsDynamicOperation)
            {
                return new DynamicOperation() { InnerOperation = this._innerOperation };
            }

            // Dynamic entries return the DynamicOperation itself; for other types the result is
            // null when OpType does not implement IGuiOperationContainer.
            return Activator.CreateInstance(OpType) as IGuiOperationContainer;
        }

        internal IGuiOperation<T> CreateTypedOperation<T>() where T : GuiOperationArgs
        {
            // Always constructs OpType, even for dynamic entries, so OpType needs a parameterless
            // constructor; the result is null when the type does not implement IGuiOperation<T>.
            return Activator.CreateInstance(this.OpType) as IGuiOperation<T>;
        }


        /// <summary>
        /// Returns true when the state was set normally, including when global restrictions hide
        /// and disable the item. It returns false only when the callback threw. A null selection is
        /// resolved by matching the cached selection data against the view.
        /// </summary>
        internal bool DetermineUIState(GuiInformationContext cbInfo, SelectionMetaData selection)
        {
            // check to see if these are allowed to be active
            if (!DetermineUIStateByGlobalRestrictions())
            {
                // Visible and Enabled are both forced false; returning true signals that no error
                // occurred.
                cbInfo.Visible = cbInfo.Enabled = false;
                return true;
            }

            if (selection == null)
            {
                // Goes through the property so the type's selection data is built once and cached
                // before matching.
                selection = this.SelectionMetaData.MatchTypes(cbInfo.View);
            }

            // Selection data is applied to cbInfo before the callback, which then receives the
            // already populated context.
            selection.ApplyCurrentSelectionAndMetaDataToCallbackInfo(this, cbInfo);

            if (UseCallback)
            {
                try
                {
                    GuiItemCallback(cbInfo);
                }
                catch (Exception e)
                {
                    // Clearing _opUseCallback keeps the failing callback from being invoked again
                    // through this metadata instance.
                    cbInfo.Visible = cbInfo.Enabled = _opUseCallback = false;

                    // The event carries the exception together with a formatted message naming
                    // this operation, and is handed to the framework EventManager.
                    IEvent disabledEvent = MessageExtractor.GetEventForException(e, SystemMessage.Format("Unexpected error in GuiOperationMetaData callback for {0}.  The operation will be disabled for the remainder of this session", this.Name));
                    EventManager.FrameworkInstance.Receive(disabledEvent);

                    return false;
                }
            }

            // The beta label is appended after the callback, so it follows whatever text the
            // callback set.
            if (BetaOperation)
            {
                cbInfo.Text = cbInfo.Text + OptionsHelper.BetaLabel;
            }
            return true;
        }

        /// <summary>
        /// Example: a beta operation whose feature is enabled shows only when
        /// OptionsHelper.ShowBetaOptions is true, while a disabled feature hides it regardless.
        /// </summary>
        internal bool DetermineUIStateByGlobalRestrictions()
        {
            if (!FeatureEnabled)
            {
                return false;
            }
            if (BetaOperation)
            {
                return OptionsHelper.ShowBetaOptions;
            }
            return true;
        }

        // GetCustomAttributes
        // helper that replicates GetCustomAttributes but only returns custom attributes
        //  defined in this specific class, not in parent class.
        private Attribute[] GetCustomAttributes(Type attributeType)
        {
            List<Attribute> attributes;
            // Looks up the exact attribute type in _attributes and returns the group as a new
            // array. Builder-made entries have no dictionary and always get an empty array.
            if (this._attributes != null && this._attributes.TryGetValue(attributeType, out attributes))
            {
                return attributes.ToArray();
            }
            else
            {
                return new Attribute[0];
            }
        }
    }
}
