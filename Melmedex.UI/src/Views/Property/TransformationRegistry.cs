using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Dialogs;

using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.XmlMiniDom;

namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// A transformation registry stores control tree transformations against context objects.
    /// </summary>
    /// <remarks>
    /// <para>The class has an interface for <see cref="IPropertyUI"/> providers to register transformations
    /// from their assemblies and transform control trees taken from SimPComponents by querying the transformation
    /// within a registry for a given context. In most cases the lifetime of the registry transformation is the lifetime
    /// of the .NET AppDomain.</para>
    /// <para>Note that while <see cref="XmlStreamControlTreeTransform"/> and 
    /// <see cref="XmlFileControlTreeTransform"/> clients of the framework will use the <see cref="TransformationRegistry"/> 
    /// singleton instance, the TransformationRegistry class is specific to Simulation Workbench 4.0 only.
    /// </para>
    /// </remarks>
    public class TransformationRegistry
    {
        /// <summary>
        /// Each key identifies one editing context, so a context can hold at most one
        /// transformation at a time. A pipeline built from a registry file is stored as a single
        /// value.
        /// </summary>
        private Dictionary<TransformationKey, IControlTreeTransformation> register = new Dictionary<TransformationKey, IControlTreeTransformation>();

        #region Registration

        /// <summary>
        /// Registers a transformation against a context. 
        /// </summary>
        /// <param name="transformation">transformation tree transformation</param>
        /// <param name="labelling">A dictionary of labels applied for different <see cref="GlobalEntityType"/>.</param>
        /// <remarks>
        /// <para>This method will throw an <see cref="System.InvalidOperationException"/> if a mapping
        /// has already been added for the specified context.</para>
        /// </remarks>
        public void RegisterTransformation(IControlTreeTransformation transformation, Dictionary<string, GlobalEntityType> labelling)
        {
            doRegisterTransformation(new TransformationKey(labelling), transformation);
        }


        /// <summary>
        /// Registers a transformation against an context represented by a sequence of <see cref="GlobalEntityType"/>.
        /// </summary>
        /// <param name="transformation">transformation tree transformation</param>
        /// <param name="globalEntityTypes">sequence of <see cref="GlobalEntityType"/> types.</param>
        /// <remarks>
        /// <para>This method will throw an <see cref="System.InvalidOperationException"/> if a mapping
        /// has already been added for the specified context.</para>
        /// </remarks>
        public void RegisterTransformation(IControlTreeTransformation transformation, params GlobalEntityType[] globalEntityTypes)
        {
            doRegisterTransformation(new TransformationKey(globalEntityTypes), transformation);
        }


        /// <summary>
        /// Registers a transformation against an context represented by a sequence of local entity types
        /// within a <see cref="DataContainer"/> of a specified container type.
        /// </summary>
        /// <param name="transformation">transformation tree transformation</param>
        /// <param name="containerType">Name of the container type.</param>
        /// <param name="localEntityTypes">parameter array of strings corresponding to the local entity types of 
        /// the entities being edited.</param>
        /// <remarks>
        /// <para>This method will throw an <see cref="System.InvalidOperationException"/> if a mapping
        /// has already been added for the specified context.</para>
        /// </remarks>
        public void RegisterTransformation(IControlTreeTransformation transformation, string containerType, params string[] localEntityTypes)
        {
            doRegisterTransformation(new TransformationKey(containerType, localEntityTypes), transformation);
        }


        /// <summary>
        /// All three public registration overloads end here, so the null check and the duplicate
        /// check apply to every path. Registry files use a separate path that only checks for
        /// duplicates.
        /// </summary>
        private void doRegisterTransformation(TransformationKey key, IControlTreeTransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentException(SystemMessage.Format("Transformation argument to TransformationRegistry.RegisterTransform is null"));
            }

            // A second registration for the same key is rejected rather than replacing the first.
            // To replace a transformation, unregister the key first.
            if (register.ContainsKey(key))
            {
                throw new InvalidOperationException(SystemMessage.Format("Transformation {0} already exists in transformation registry", key.ToString()));
            }

            register.Add(key, transformation);
        }


        #endregion


        #region Unregistration


        /// <summary>
        /// Unregisters a transformation.
        /// </summary>
        /// <param name="transformation">transformation tree transformation</param>
        /// <returns>true iff the transform was registered</returns>
        public bool UnregisterTransformation(IControlTreeTransformation transformation)
        {
            bool removed = false;
            // Enumerating a copy of the keys lets entries be removed inside the loop. Removing
            // from the dictionary while enumerating its live key collection would throw.
            foreach (TransformationKey key in register.Keys.Capture())
            {
                // This compares references, not keys, and removes every key mapped to this
                // instance. One object registered under several contexts is therefore fully
                // removed in one call.
                if (register[key] == transformation)
                {
                    register.Remove(key);
                    removed = true;
                }
            }
            return removed;
        }


        /// <summary>
        /// Unregisters a transformation against a context. 
        /// </summary>
        /// <param name="labelling">A dictionary of labels applied for different <see cref="GlobalEntityType"/>.</param>
        /// <returns>true iff the transform was registered</returns>
        public bool UnregisterTransformation(Dictionary<string, GlobalEntityType> labelling)
        {
            return register.Remove(new TransformationKey(labelling));
        }


        /// <summary>
        /// Unregisters a transformation against an context represented by a sequence of <see cref="GlobalEntityType"/>.
        /// </summary>
        /// <param name="globalEntityTypes">sequence of labelled <see cref="GlobalEntityType"/> types.</param>
        /// <returns>true iff the transform was registered</returns>
        public bool UnregisterTransformation(params GlobalEntityType[] globalEntityTypes)
        {
            return register.Remove(new TransformationKey(globalEntityTypes));
        }


        /// <summary>
        /// Unregisters a transformation against an context represented 
        /// by a sequence of local entity types within a <see cref="DataContainer"/> of a specified container type.
        /// </summary>
        /// <param name="containerType">Name of the container type.</param>
        /// <param name="localEntityTypes">parameter array of strings corresponding to the local entity types of 
        /// the entities being edited.</param>
        /// <returns>true iff the transform was registered</returns>
        public bool UnregisterTransformation(string containerType, params string[] localEntityTypes)
        {
            return register.Remove(new TransformationKey(containerType, localEntityTypes));
        }


        #endregion


        #region Retrieving transformations


        /// <summary>
        /// Returns the transformation for a provided context is one exists.
        /// </summary>
        /// <param name="labelling">A dictionary of labels applied for different <see cref="GlobalEntityType"/>.</param>
        /// <returns>The transformation for this context if one exists otherwise null.</returns>
        /// <remarks>
        /// <para>Note that the <see cref="RootControlNode"/> version of this method will find a context with extra
        /// unused labels, whereas this method will not.</para>
        /// </remarks>
        public IControlTreeTransformation GetTransformation(Dictionary<string, GlobalEntityType> labelling)
        {
            IControlTreeTransformation transformation;
            // The key must match exactly, with the same labels and types. A context that has extra
            // labels is not found here.
            if (register.TryGetValue(new TransformationKey(labelling), out transformation))
            {
                return transformation;
            }
            return null;
        }


        /// <summary>
        /// Returns the transformation for a provided context is one exists.
        /// </summary>
        /// <param name="globalEntityTypes">parameter array of <see cref="GlobalEntityType"/> corresponding to the types of 
        /// the entities being edited.</param>
        /// <returns>The transformation for this context if one exists otherwise null.</returns>
        /// <remarks>
        /// <para>Note that the <see cref="RootControlNode"/> version of this method will find a context with extra
        /// unused labels, whereas this method will not.</para>
        /// </remarks>
        public IControlTreeTransformation GetTransformation(params GlobalEntityType[] globalEntityTypes)
        {
            IControlTreeTransformation transformation;
            if (register.TryGetValue(new TransformationKey(globalEntityTypes), out transformation))
            {
                return transformation;
            }
            return null;
        }


        /// <summary>
        /// Returns the transformation for a provided context is one exists.
        /// </summary>
        /// <param name="containerType">Name of the container type.</param>
        /// <param name="localEntityTypes">parameter array of strings corresponding to the local entity types of 
        /// the entities being edited.</param>
        /// <returns>The transformation for this context if one exists otherwise null.</returns>
        /// <remarks>
        /// <para>Note that the <see cref="RootControlNode"/> version of this method will find a context with extra
        /// unused labels, whereas this method will not.</para>
        /// </remarks>
        public IControlTreeTransformation GetTransformation(string containerType, params string[] localEntityTypes)
        {
            IControlTreeTransformation transformation;
            if (register.TryGetValue(new TransformationKey(containerType, localEntityTypes), out transformation))
            {
                return transformation;
            }
            return null;
        }


        /// <summary>
        /// Returns the transformation for a provided context is one exists.
        /// </summary>
        /// <param name="entities">parameter array of the entities being edited.</param>
        /// <returns>The transformation for this context if one exists otherwise null.</returns>
        /// <remarks>
        /// <para>Note that the <see cref="RootControlNode"/> version of this method will find a context with extra
        /// unused labels, whereas this method will not.</para>
        /// </remarks>
        public IControlTreeTransformation GetTransformation(params DataReference[] entities)
        {
            IControlTreeTransformation transformation;
            if (register.TryGetValue(new TransformationKey(entities), out transformation))
            {
                return transformation;
            }
            return null;
        }


        /// <summary>
        /// Returns the transformation for a provided context is one exists.
        /// </summary>
        /// <param name="labelledEntities">A dictionary of labelled entities.</param>
        /// <returns>The transformation for this context if one exists otherwise null.</returns>
        /// <remarks>
        /// <para>Note that the <see cref="RootControlNode"/> version of this method will find a context with extra
        /// unused labels, whereas this method will not.</para>
        /// </remarks>
        public IControlTreeTransformation GetTransformation(Dictionary<string, DataReference> labelledEntities)
        {
            IControlTreeTransformation transformation;
            if (register.TryGetValue(new TransformationKey(labelledEntities), out transformation))
            {
                return transformation;
            }
            return null;
        }

        #endregion


        #region XML registration files


        /// <summary>
        /// Returns true if the given transform is in this registry (otherwise false).
        /// </summary>
        /// <param name="transformation">transformation tree transformation</param>
        /// <returns>true iff the transform was registered</returns>
        public bool IsTransformationRegistered(IControlTreeTransformation transformation)
        {
            foreach (KeyValuePair<TransformationKey, IControlTreeTransformation> entry in register)
            {
                if (entry.Value == transformation) { return true; }
            }
            return false;
        }


        /// <summary>
        /// Registers one or more transforms from an XML file.
        /// </summary>
        /// <param name="xmlFilePath">XML file path of the transformation registry file.</param>
        public void RegisterTransformationsFromFile(string xmlFilePath)
        {
            // The file must have a single top element named Registry. Any other name throws before
            // anything is registered, so a wrongly rooted file adds no entries.
            XmlMiniElement element = XmlMiniNode.ParseXmlFile(xmlFilePath, new XmlMiniDomTranslatedMessageFormatter());

            if (element.Name != "Registry")
            {
                throw new InvalidOperationException(Message.Format("Expecting top element of registry file to be 'Registry' instead got '{0}' {1}",
                    element.Name, element.GetErrorContext()));
            }

            registerFromEntries(element, null);
        }


        /// <summary>
        /// This handles both the root Registry element and nested ContainerContext elements. A
        /// ContainerType attribute on either one becomes the default for everything below it, and
        /// an inner value overrides an outer one.
        /// </summary>
        private void registerFromEntries(XmlMiniElement element, string defaultContainerType)
        {
            element.CheckElementsAreInSet("Entry", "ContainerContext");
            element.CheckAttributesAreInSet("ContainerType");

            XmlMiniAttribute xmlAttribute;
            if (element.Attributes.TryGetValue("ContainerType", out xmlAttribute))
            {
                defaultContainerType = xmlAttribute.Value;
            }

            foreach (XmlMiniElement childElement in element.Elements)
            {
                if (childElement.Name == "Entry")
                {
                    registerFromEntry(childElement, defaultContainerType);
                }
                else
                {
                    // Unlike the root, a ContainerContext must state its own ContainerType. It may
                    // contain only Entry elements, so nesting goes just one level deep.
                    childElement.CheckMandatoryAttributes("ContainerType");
                    childElement.CheckElementsAreInSet("Entry");
                    registerFromEntries(childElement, defaultContainerType);
                }
            }
        }


        private void registerFromEntry(XmlMiniElement element, string defaultContainerType)
        {
            // An Entry must have exactly an Entities element followed by a Sequence element. That
            // fixed order is what lets elements[0] and elements[1] be read by position below.
            element.CheckElementsIsSequence("Entities", "Sequence");
            element.CheckAttributesAreInSet("ContainerType");

            XmlMiniAttribute xmlAttribute;
            if (element.Attributes.TryGetValue("ContainerType", out xmlAttribute))
            {
                defaultContainerType = xmlAttribute.Value;
            }

            List<XmlMiniElement> elements = element.Elements.Capture();

            TransformationKey key = createTransformationKeyFromEntities(elements[0], defaultContainerType);
            IControlTreeTransformation transformation = createTransformationFromSequence(elements[1], defaultContainerType);

            // If an earlier entry in the file adds a key, a later entry with the same key fails.
            // Entries added before that failure stay registered, so a partly loaded file can leave
            // some of its entries in place.
            if (register.ContainsKey(key))
            {
                throw new InvalidOperationException(SystemMessage.Format("Duplicate transformation entry found at line number {0} in file {1}",
                    element.LineNumber, element.Context));
            }

            register.Add(key, transformation);
        }


        /// <summary>
        /// Each child element becomes one step in the pipeline, applied in document order. An empty
        /// Sequence gives a pipeline with no steps.
        /// </summary>
        private IControlTreeTransformation createTransformationFromSequence(XmlMiniElement element, string defaultContainerType)
        {
            element.CheckAttributesAreInSet();
            element.CheckElementsAreInSet("XMLTransform", "CustomTransform", "RegisteredTransform");

            ControlTreeTransformationPipeline pipeline = new ControlTreeTransformationPipeline();
            IControlTreeTransformation transform = null;
            foreach (XmlMiniElement childElement in element.Elements)
            {
                switch (childElement.Name)
                {

                    case "XMLTransform":
                        childElement.CheckAttributesAreInSet("FilePath", "TranslationContext");
                        childElement.CheckMandatoryAttributes("FilePath");
                        childElement.CheckElementsAreInSet();
                        string filePath = childElement.Attributes["FilePath"].Value;

                        string absoluteFilePath;
                        // A relative FilePath resolves against the folder of the registry file,
                        // not the working directory. For example, 'a.xml' in C:\reg\r.xml becomes
                        // C:\reg\a.xml.
                        if (FileSystem.IsPathRooted(filePath))
                        {
                            absoluteFilePath = filePath;
                        }
                        else
                        {
                            // relative to XML containing the sequence
                            absoluteFilePath = Path.Combine(Path.GetDirectoryName(element.Context), filePath);
                        }
                        string translationContext;
                        XmlMiniAttribute xmlAttribute;
                        if (childElement.Attributes.TryGetValue("TranslationContext", out xmlAttribute))
                        {
                            translationContext = xmlAttribute.Value;
                        }
                        else
                        {
                            // When no TranslationContext is given, it defaults to the registry
                            // file's name without its extension. For example, r.xml gives 'r'.
                            translationContext = System.IO.Path.GetFileNameWithoutExtension(element.Context);
                        }
                        transform = new XmlControlTreeTransform(absoluteFilePath, translationContext);
                        break;

                    case "RegisteredTransform":
                        childElement.CheckElementsIsSequence("Entities");
                        childElement.CheckAttributesAreInSet();

                        // The target key is stored here and looked up only when the transformation
                        // runs. The referenced entry can therefore appear later in the file or be
                        // registered afterwards.
                        TransformationKey key = createTransformationKeyFromEntities(childElement.Elements.First(), defaultContainerType);

                        transform = new RegisteredControlTreeTransform(this, key);
                        break;

                    case "CustomTransform":
                        transform = createControlTreeTransformFromCustomTransform(childElement);
                        break;
                }
                // add transform to pipeline sequence
                pipeline.Sequence.Add(transform);
            }

            return pipeline;
        }


        private static IControlTreeTransformation createControlTreeTransformFromCustomTransform(XmlMiniElement element)
        {
            element.CheckElementsAreInSet();
            element.CheckAttributesAreInSet("Class");
            element.CheckMandatoryAttributes("Class");

            XmlMiniAttribute xmlAttribute = element.Attributes["Class"];
            // Type.GetType with a name that is not assembly-qualified searches only the calling
            // assembly and mscorlib. A class in another assembly needs its assembly named in the
            // Class value.
            Type classType = Type.GetType(xmlAttribute.Value);
            if (classType == null)
            {
                throw new InvalidOperationException(Message.Format("Unable to find class {0} supplied on CustomTransform element {1}",
                    xmlAttribute.Value, xmlAttribute.GetErrorContext()));
            }

            // The interface is matched by its simple name only. Any interface named
            // IControlTreeTransformation, in any namespace, passes this check, and the cast on
            // return is the real check.
            if (classType.GetInterface("IControlTreeTransformation") == null)
            {
                throw new InvalidOperationException(Message.Format("Class {0} supplied on CustomTransform element does not implement IControlTreeTransformation {1}",
                    xmlAttribute.Value, xmlAttribute.GetErrorContext()));
            }

            var constructor = classType.GetConstructor(Type.EmptyTypes);
            if (constructor == null)
            {
                throw new InvalidOperationException(Message.Format("Class {0} supplied on CustomTransform element does not have a parameterless constructor {1}",
                    xmlAttribute.Value, xmlAttribute.GetErrorContext()));
            }

            return (IControlTreeTransformation)(constructor.Invoke(new Object[0]));
        }


        /// <summary>
        /// The containerType passed in is only the inherited default. An Entity element's own
        /// ContainerType replaces it for that Entity and for every Entity after it in the loop,
        /// because the variable is reassigned rather than copied.
        /// </summary>
        private static TransformationKey createTransformationKeyFromEntities(XmlMiniElement element, string containerType)
        {
            element.CheckElementsAreInSet("Entity");
            element.CheckAttributesAreInSet();
            element.CheckHasElements();

            Dictionary<string, GlobalEntityType> labelling = new Dictionary<string, GlobalEntityType>();

            foreach (XmlMiniElement childElement in element.Elements)
            {
                childElement.CheckAttributesAreInSet("ContainerType", "EntityType", "Label");
                childElement.CheckMandatoryAttributes("EntityType");
                childElement.CheckElementsAreInSet();

                string entityType = childElement.Attributes["EntityType"].Value;

                XmlMiniAttribute xmlAttribute;
                if (childElement.Attributes.TryGetValue("ContainerType", out xmlAttribute))
                {
                    containerType = xmlAttribute.Value;
                }

                // A null container type here means no Registry, ContainerContext, Entry or Entity
                // element on the path supplied one.
                if (containerType == null)
                {
                    throw new InvalidOperationException(Message.Format("ContainerType attribute not set on Entity element nor on any of the containing Entry, ContainerContext or Registry elements {0}",
                        childElement.GetErrorContext()));
                }

                string labelString;
                if (childElement.Attributes.TryGetValue("Label", out xmlAttribute))
                {
                    labelString = xmlAttribute.Value;
                }
                else
                {
                    // default label is the entity type
                    labelString = entityType;
                }

                // Labels must be unique within one Entities element. Two entities of the same type
                // therefore need an explicit Label on at least one of them, because the default
                // label is the type.
                if (labelling.ContainsKey(labelString))
                {
                    throw new InvalidOperationException(Message.Format("Label {0} on Entity element at line number {1} is not unique in set of labels within Entities element {2}",
                        labelString, childElement.LineNumber, element.GetErrorContext()));
                }

                labelling[labelString] = new GlobalEntityType(containerType, entityType);
            }

            return new TransformationKey(labelling);
        }


        #endregion


        internal IControlTreeTransformation GetTransformation(TransformationKey key)
        {
            IControlTreeTransformation tran;
            if (register.TryGetValue(key, out tran))
            {
                return tran;
            }
            return null;
        }


        internal IEnumerable<PropertyRecord> Transform(List<PropertyRecord> records, StateSandbox sandbox)
        {
            return Transform(records, sandbox, new Dictionary<string, DataReference>());
        }


        internal RootControlNode GetTransformedRootNode(List<PropertyRecord> records, StateSandbox sandbox, Dictionary<string, DataReference> labelling)
        {
            // With no records there are no entities and so no context, so the result is null and
            // no UI is shown.
            if (records.Count == 0) { return null; }
            string message;

            Set<DataReference> entities;

            labelling = CompleteLabelling(labelling, records, out message, out entities);
            // A null labelling means two entities would share a default label. The conflict
            // message is dropped and the caller gets null.
            if (labelling == null)
            {
                return null;
            }

            DiagnosticSetting ds = SimpleDiagnosticsManager.GetSetting("UI", "PropertyUITransformDialog");
            string unTransformedDebugDump = "";
            try
            {
                // A debug transformation for this exact set of entities takes priority over the
                // registry.
                IControlTreeTransformation tran = DebugTransformationRegistry.GetDebugTransformation(entities);
                if (tran == null)
                {
                    tran = GetTransformation(labelling);
                }
                if (tran == null)
                {
                    if (ds.Enabled)
                    {
                        RootControlNode node = new RootControlNode(sandbox, records, labelling);
                        ShowUITranformDebugDialog(labelling, node.GetDebugDump(), "No transformation found.");
                    }
                    // no transformation will mean no UI for the entity so return null
                    return null;
                }

                // Process CPU time is sampled around both building and transforming the tree. The
                // reported milliseconds cover the whole process, not just this thread.
                TimeSpan unTransformedCPUTime = Process.GetCurrentProcess().TotalProcessorTime;
                RootControlNode transformedNode = new RootControlNode(sandbox, records, labelling);
                // The dump has to be taken before Transform, because the transformation may change
                // the tree in place.
                if (ds.Enabled)
                {
                    unTransformedDebugDump = transformedNode.GetDebugDump();
                }
                transformedNode = tran.Transform(transformedNode);
                TimeSpan transformedCPUTime = Process.GetCurrentProcess().TotalProcessorTime;
                if (ds.Enabled)
                {
                    ShowUITranformDebugDialog(labelling, unTransformedDebugDump, transformedNode.GetDebugDump(), false, (transformedCPUTime - unTransformedCPUTime).TotalMilliseconds);
                }
                return transformedNode;
            }
            catch (Exception ex)
            {
                // unTransformedDebugDump is still empty if the failure happened before the dump
                // was taken. After reporting, the error is published and null is returned, so no
                // UI is built, instead of the exception reaching the caller.
                if (ds.Enabled)
                {
                    ShowUITranformDebugDialog(labelling, unTransformedDebugDump, "Error: " + ex.Message, true);
                }
                FrameworkEvent evt = MessageExtractor.GetEventForException(ex, "Error whilst transforming property editing user interface");
                EventManager.FrameworkInstance.PublishAndWait(evt);
                return null;
            }
        }


        internal IEnumerable<PropertyRecord> Transform(List<PropertyRecord> records, StateSandbox sandbox, Dictionary<string, DataReference> labelling)
        {
            RootControlNode transformedNode = GetTransformedRootNode(records, sandbox, labelling);
            if (transformedNode != null)
            {
                return transformedNode.PropertyRecords;
            }
            else
            {
                return null;
            }
        }

        private void ShowUITranformDebugDialog(Dictionary<string, DataReference> labelling, string unTransformedDebugDump, string tranformedDebugDump, bool error = false, double elapsedTime = 0)
        {
            string registryText = "";
            string detailsText = "";

            if (labelling != null)
            {
                if (error)
                {
                    detailsText += "Error occurred while applying transform. See details for more info. \n\n";
                }
                detailsText += SystemMessage.Format("The Editing context for transformation is {0}.\nSee details for XML fragment for registry file and text dump of the control node tree.",
                    new TransformationKey(labelling));
                string sequenceText = "";
                foreach (KeyValuePair<string, DataReference> entry in labelling)
                {
                    DataReference dataEntity = entry.Value;
                    sequenceText += SystemMessage.Format("    <Entity ContainerType='{0}' EntityType='{1}'", dataEntity.Container.Type, dataEntity.Type);
                    // The Label attribute is written only when it differs from the type. This
                    // matches the registry-file rule that a missing Label defaults to the
                    // EntityType.
                    if (entry.Key != dataEntity.Type)
                    {
                        sequenceText += SystemMessage.Format(" Label='{0}'", entry.Key);
                    }
                    sequenceText += "/>\n";
                }
                registryText = SystemMessage.Format(@"Insert the following text into a transformation registry file to register a transformation for this context.
The text should be inserted between the <Registry> and </Registry> tags (but not between another pair of <Entry> and </Entry> tags).

<Entry>
  <Entities>
{0}  </Entities>
  <Sequence>
    <XMLTransform FilePath='my transform filename.xml'/>
  </Sequence>
</Entry>

See https://docs.example/property-ui-transformations for more details.

Text dump of the Control Node tree before transform: 

 {1} 
Text dump of the Control Node tree after transform: 

 {2} 

CPU utilization by transformation execution: {3} ms",
                     sequenceText, unTransformedDebugDump, tranformedDebugDump, elapsedTime);
            }

            MessageDialog dialog = new MessageDialog(MessageType.Information, "Property UI Transformation Debug Information", detailsText, registryText);
            dialog.ShowDialog();
        }

        /// <summary>
        /// The result is a new dictionary, and the labels passed in are not changed. Each entity
        /// that is not yet labelled gets its local type as its label. For example, two entities of
        /// type 'Pipe' with no explicit labels conflict, and the result is null.
        /// </summary>
        internal static Dictionary<string, DataReference> CompleteLabelling(Dictionary<string, DataReference> incompleteLabelling, IEnumerable<PropertyRecord> records, out string message, out Set<DataReference> entities)
        {
            Dictionary<string, DataReference> labelling = new Dictionary<string, DataReference>();

            foreach (KeyValuePair<string, DataReference> entry in incompleteLabelling)
            {
                labelling.Add(entry.Key, entry.Value);
            }

            entities = new Set<DataReference>();
            foreach (PropertyRecord record in records)
            {
                entities.Add(record.Entity);
            }

            foreach (DataReference entity in entities)
            {
                // Entities that the caller has already labelled keep their labels. Only the
                // remaining entities receive default labels.
                if (!labelling.ContainsValue(entity))
                {
                    if (labelling.ContainsKey(entity.Type))
                    {
                        message = SystemMessage.Format("Attempting to label Entity {0} with the entity's local entity type identifier {1}.  In the editing context this label has already been used for entity {2}.",
                            entity, entity.Type, labelling[entity.Type]);
                        return null;
                    }
                    labelling.Add(entity.Type, entity);
                }
            }
            message = "";

            return labelling;
        }

    }
}
