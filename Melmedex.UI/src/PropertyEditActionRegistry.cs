namespace Melmedex.UI
{
    using System;
    using System.Collections.Generic;

    using Core;
    using Core.Commands;
    using Core.DataModel;
    using Core.DataSpecs;
    using Utilities;
    using Utilities.Collections;
    using Utilities.Sdk;
    
    using UI.Toolkit;

    /// <summary>
    /// This is the registry for the property edit actions ,which will be linked on the editor.
    /// </summary>
    public class PropertyEditActionRegistry
    {
        /// <summary>
        /// This is to make sure that the action will only appear in some certain situation.
        /// </summary>
        [Flags]
        public enum ActivationMode
        {
            /// <summary>
            /// Mode that let the action appear as a hyperlink on the name of row.
            /// </summary>
            HyperLinkOnName = 1,

            /// <summary>
            /// Mode that let the action appear as a button at the left side.
            /// </summary>
            ByButton = 2,

            /// <summary>
            /// Let the action started once the editor created.
            /// </summary>
            AutoStart = 4,

            /// <summary>
            /// Let the action started once the editor created and the value of the property is Blank.
            /// </summary>
            AutoStartOnlyWhenBlank = 8,

            /// <summary>
            /// Let the action started once the editor created and the value of the property is Blank or Invalid
            /// </summary>
            AutoStartOnlyWhenBlankOrInvalid = 16,

            /// <summary>
            /// Mode that let the action appear as a hyperlink in the last column of the row.
            /// </summary>
            HyperLink = 32,

            /// <summary>
            /// Let the action work with the read-only entity or property.
            /// </summary>
            WorksWithReadOnlyData = 64
        }

        /// <summary>
        /// Register the Gui operator for the specified property spec.
        /// </summary>
        /// <param name="specType">Type of the spec.</param>
        /// <param name="editGuiOpType">Type of the edit GUI op.</param>
        [Published(Level = SupportLevel.Provisional)]
        public static void RegisterAction(string specType, Type editGuiOpType)
        {
            RegisterAction(specType, editGuiOpType, ActivationMode.ByButton);
        }

        /// <summary>
        /// Register the Gui operator for the specified property spec with the given activation mode.
        /// </summary>
        /// <param name="specType">Type of the spec.</param>
        /// <param name="editGuiOpType">Type of the edit GUI op.</param>
        /// <param name="activation">The activation type.</param>
        [Published(Level=SupportLevel.Provisional)]
        public static void RegisterAction(string specType, Type editGuiOpType, ActivationMode activation)
        {
            // Only GuiOperation-derived types are accepted; the type must also already be in the
            // operation registry or the call is silently ignored.
            if (!(typeof(GuiOperation).IsAssignableFrom(editGuiOpType)))
                throw new ArgumentException("editActionType must be of GuiOperation");

            GuiOperationMetaData metaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(editGuiOpType);

            if (metaData != null)
            {
                // Collections are created lazily per spec type; the collection is a set, so
                // re-registering the same operation with the same mode adds nothing.
                if (!_specActions.ContainsKey(specType))
                    _specActions[specType] = new PropertyEditActionCollection();

                _specActions[specType].Add(new PropertyEditActionMetaData(metaData, activation));

                // If the edit action works with read-only entities then set the meta data accordingly.
                if ((activation & ActivationMode.WorksWithReadOnlyData) == ActivationMode.WorksWithReadOnlyData)
                    metaData.WorkWithReadOnlyEntity = true;
            }
        }

        /// <summary>
        /// Register the Gui operation for the specified entity type and property.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="guiOpType">Type of the edit operation to run when opened.</param>
        [Published(Level = SupportLevel.Provisional)]
        public static void RegisterAction(string entityType, string propertyName,Type guiOpType)
        {
            RegisterAction(entityType, propertyName, guiOpType, ActivationMode.ByButton);
        }

        /// <summary>
        /// Register the Gui operation for the specified entity type and property, as well as the given activation mode.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="guiOpType">Type of the edit GUI op.</param>
        /// <param name="activation">The activation type.</param>
        [Published(Level = SupportLevel.Provisional)]
        public static void RegisterAction(string entityType, string propertyName, Type guiOpType, ActivationMode activation)
        {
            if (!(typeof(GuiOperation).IsAssignableFrom(guiOpType)))
                throw new ArgumentException("editActionType must be of GuiOperation");

            GuiOperationMetaData metaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(guiOpType);

            if (metaData!=null)
            {
                // Key is the entity type string plus property name; lookups must build an equal
                // pair to find it.
                Pair<string, string> key = new Pair<string, string>(entityType, propertyName);

                if (!_propertyActions.ContainsKey(key))
                    _propertyActions[key] = new PropertyEditActionCollection();

                PropertyEditActionMetaData actionMetaData = new PropertyEditActionMetaData(metaData, activation);

                _propertyActions[key].Add(actionMetaData);

                // If the edit action works with read-only entities then set the meta data accordingly.
                if ((activation & ActivationMode.WorksWithReadOnlyData) == ActivationMode.WorksWithReadOnlyData)
                    metaData.WorkWithReadOnlyEntity = true;
            }
        }

        /// <summary>
        /// Register the Gui operation for the specified entity type and property. This is the method that uses the GuiOperation name for the registration.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="guiOpName">Type of the edit GUI op.</param>
        [Published(Level = SupportLevel.Provisional)]
        public static void RegisterAction(string entityType, string propertyName, string guiOpName)
        {
            RegisterAction(entityType, propertyName, guiOpName, ActivationMode.ByButton);
        }

        /// <summary>
        /// Register the Gui operation for the specified entity type and property, as well as the given activation mode. This is the method that uses the GuiOperation name for the registration.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="guiOpName">The name of the edit GUI op.</param>
        /// <param name="activation">The activation type.</param>
        [Published(Level = SupportLevel.Provisional)]
        public static void RegisterAction(string entityType, string propertyName, string guiOpName, ActivationMode activation)
        {
            // Resolves by display name; the first registered operation with that name wins.
            GuiOperationMetaData metaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForName(guiOpName);

            if (metaData != null)
            {
                Pair<string, string> key = new Pair<string, string>(entityType, propertyName);

                if (!_propertyActions.ContainsKey(key))
                    _propertyActions[key] = new PropertyEditActionCollection();

                PropertyEditActionMetaData actionMetaData = new PropertyEditActionMetaData(metaData, activation);

                _propertyActions[key].Add(actionMetaData);

                // If the edit action works with read-only entities then set the meta data accordingly.
                if ((activation & ActivationMode.WorksWithReadOnlyData) == ActivationMode.WorksWithReadOnlyData)
                    metaData.WorkWithReadOnlyEntity = true;
            }
        }

        /// <summary>
        /// Internaly used registration mothod that registers a delgate based operation.
        /// </summary>
        /// <param name="specType">Type of the specifier.</param>
        /// <param name="name">The name of the edit operation.</param>
        /// <param name="image">The name of the image.</param>
        /// <param name="imageLib">The image lib.</param>
        /// <param name="editGuiOp">The delegate functor to invoke when the edit operator is started.</param>
        internal static void RegisterAction(string specType, string name, string image, ImageLibrary imageLib, DelegateGuiOperation<PropertyEditActionArgs>.ActionHandler editGuiOp)
        {
            DelegateGuiOperation<PropertyEditActionArgs> delGuiOp = new DelegateGuiOperation<PropertyEditActionArgs>(name, editGuiOp);
            // Metadata is built directly and never added to the operation registry, so
            // UnregisterAction by type cannot find these delegate entries.
            GuiOperationMetaData metaData = GuiOperationMetaData.BuildTypedGuiOperationEntry(name, image, imageLib, 0, delGuiOp);

            if (!_specActions.ContainsKey(specType))
                _specActions[specType] = new PropertyEditActionCollection();

            // Uses the default activation mode, ByButton.
            _specActions[specType].Add(new PropertyEditActionMetaData(metaData));
        }

        /// <summary>
        /// Unregister the given Gui operation that was registered based on the given spec type before.
        /// </summary>
        /// <param name="specType">Type of the spec.</param>
        /// <param name="guiOpType">Type of the gui op.</param>
        [Published(Level=SupportLevel.Provisional)]
        public static void UnregisterAction(string specType, Type guiOpType)
        {
            if (_specActions.ContainsKey(specType))
            {
                PropertyEditActionCollection collection = _specActions[specType];

                PropertyEditActionMetaData theOne = null;

                GuiOperationMetaData metaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(guiOpType);

                if (metaData != null)
                {
                    foreach (PropertyEditActionMetaData item in collection)
                    {
                        // Compares by metadata reference, matching the first entry for that
                        // operation whatever its activation mode.
                        if (item.GuiOp == metaData)
                        {
                            theOne = item;
                            break;
                        }
                    }
                }

                if (theOne != null)
                {
                    // Removing the last action drops the whole key instead of leaving an empty
                    // collection behind.
                    if (collection.Count == 1)
                        _specActions.Remove(specType);
                    else
                        collection.Remove(theOne);
                }
            }
        }

        /// <summary>
        /// Unregisters the given Gui operation that was registered based on the given entity and property before.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="guiOpType">Type of the Gui operation.</param>
        [Published(Level = SupportLevel.Provisional)]
        public static void UnregisterAction(string entityType, string propertyName, Type guiOpType)
        {
            Pair<string, string> key = new Pair<string, string>(entityType, propertyName);

            PropertyEditActionCollection collection = null;

            if (_propertyActions.TryGetValue(key, out collection))
            {
                GuiOperationMetaData metaData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(guiOpType);

                if (metaData != null)
                {
                    PropertyEditActionMetaData theOne = null;
                    foreach (PropertyEditActionMetaData item in collection)
                    {
                        if (item.GuiOp == metaData)
                        {
                            theOne = item;
                            break;
                        }
                    }

                    if (theOne != null)
                    {
                        if (collection.Count == 1)
                        {
                            _propertyActions.Remove(key);
                        }
                        else
                        {
                            collection.Remove(theOne);
                        }
                    }
                }
            }
        }
        #region Internal Used Stuff
        /// <summary>
        /// This structure is to memorize the activation mode corresponding to the gui operator.
        /// </summary>
        public class PropertyEditActionMetaData
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="PropertyEditActionMetaData"/> class.
            /// </summary>
            /// <param name="guiOpMetaData">The gui operator metadata.</param>
            internal PropertyEditActionMetaData(GuiOperationMetaData guiOpMetaData)
            {
                _guiOp = guiOpMetaData;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="PropertyEditActionMetaData"/> class.
            /// </summary>
            /// <param name="guiOpMetaData">The gui operator metadata.</param>
            /// <param name="activation">The activation mode.</param>
            internal PropertyEditActionMetaData(GuiOperationMetaData guiOpMetaData, ActivationMode activation)
            {
                _guiOp = guiOpMetaData;
                _activation = activation;
            }

            /// <summary>
            /// Gets the gui operator.
            /// </summary>
            /// <value>The gui operator.</value>
            internal GuiOperationMetaData GuiOp { get { return _guiOp; } }

            /// <summary>
            /// Gets the value of activation mode.
            /// </summary>
            /// <value>The  activation mode.</value>
            internal ActivationMode Activation { get { return _activation; } }

            /// <summary>
            /// Types the clss of this instance are equal.
            /// </summary>
            /// <param name="obj">The other object to compare.</param>
            /// <returns>Whether the objects are equal or not.</returns>
            public override bool Equals(object obj)
            {
                // Two entries are equal only when both the operation metadata and the activation
                // mode match, which lets one operation be listed once per mode.
                if (!(obj is PropertyEditActionMetaData))
                    return false;

                PropertyEditActionMetaData other = obj as PropertyEditActionMetaData;

                return other._guiOp == _guiOp && other._activation == _activation;
            }

            /// <summary>
            /// Serves as a hash function for a particular type. <see cref="Object.GetHashCode"/>.
            /// </summary>
            /// <returns>
            /// A hash code for the current.
            /// </returns>
            public override int GetHashCode()
            {
                // Hashes the same two fields Equals compares, so equal entries land in the same
                // set bucket.
                return CombineHashCodes.Combine(_guiOp, _activation.ToString());
            }

            private GuiOperationMetaData _guiOp;
            private ActivationMode _activation = ActivationMode.ByButton;
        }

        /// <summary>
        /// This class is a collection of property edit action meta data.
        /// </summary>
        public class PropertyEditActionCollection : Set<PropertyEditActionMetaData>
        {
            /// <summary>
            /// Shared empty result returned whenever no actions are registered; callers must not
            /// add to it or every lookup would see those actions.
            /// </summary>
            internal static PropertyEditActionCollection NonActionCollection = new PropertyEditActionCollection();
        }

        private static Dictionary<string, PropertyEditActionCollection> _specActions = new Dictionary<string, PropertyEditActionCollection>();
        private static Dictionary<Pair<string, string>, PropertyEditActionCollection> _propertyActions = new Dictionary<Pair<string, string>, PropertyEditActionCollection>();
        /// <summary>
        /// Checked first in GetActions, ahead of entity-type and spec registrations.
        /// </summary>
        private static Dictionary<Pair<DataReference, string>, PropertyEditActionCollection> _individualPropertyActions = new Dictionary<Pair<DataReference, string>, PropertyEditActionCollection>();

        /// <summary>
        /// Gets the set of actions for the specified spec type.
        /// </summary>
        /// <param name="spec">The spec.</param>
        /// <returns>The set of actions.</returns>
        internal static PropertyEditActionCollection GetActions(DataSpec spec)
        {
            if (_specActions.ContainsKey(spec.TypeString))
                return _specActions[spec.TypeString];

            return PropertyEditActionCollection.NonActionCollection;
        }

        /// <summary>
        /// Gets the set of actions for the specified data reference, property, and spec.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="property">The property.</param>
        /// <param name="propertySpec">The property spec.</param>
        /// <returns>The set of actions.</returns>
        internal static PropertyEditActionCollection GetActions(DataReference entity, string property, DataSpec propertySpec)
        {
            // Precedence is specific data reference, then entity type and property, then the
            // property spec, then the shared empty collection.
            if (entity != null && !string.IsNullOrEmpty(property)
                && _individualPropertyActions.ContainsKey(new Pair<DataReference, string>(entity, property)))
            {
                return _individualPropertyActions[new Pair<DataReference, string>(entity, property)];
            }
            else if (entity != null && !string.IsNullOrEmpty(entity.Type) && property != null
                && _propertyActions.ContainsKey(new Pair<string, string>(entity.Type, property)))
            {
                return _propertyActions[new Pair<string, string>(entity.Type, property)];
            }
            else if (propertySpec != null)
            {
                return GetActions(propertySpec);
            }
            else
            {
                return PropertyEditActionCollection.NonActionCollection;
            }
        }

        #endregion Internal Used Stuff
    }
}
