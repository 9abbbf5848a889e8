using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Melmedex.Utilities.Registry;
using Melmedex.Utilities.XmlMiniDom;

namespace Melmedex.Utilities
{
	/// <summary>
	/// Feature definitions come from XML resources, files or strings, development overrides come
	/// from a comma-separated list, and user choices are persisted through the registry.
	/// </summary>
	public class RuntimeFeatureStatus : FeatureStatus
	{
		protected override FeatureState CreateDefaultFeatureState()
		{
			// For the backwards-compatibility of feature diagnostics, any feature that doesn't
			// get defined in an XML file is considered to be a development feature.  The reason
			// for this is that development features are basically the only things that will be
			// left ununitialized if XML files stop being loaded somewhere.
			return new FeatureState(FeatureLevel.Development) { IsEnabled = false, };
		}

		/// <summary>
		/// Gets or sets whether the application is in beta mode; in beta mode, features that are
		/// at State.Beta are on by default. This can be set to false to turn beta features off
		/// if the product is still in beta.
		/// </summary>
		public override bool InBetaMode
		{
			set
			{
				// Beta features are recalculated only when the mode actually changes, so setting
				// the current value again does nothing.
				if (value != inBetaMode)
				{
					foreach (FeatureState state in FeatureStates)
					{
						// This is only useful for the beta features that haven't been told
						// either that they should be enabled or they should be disabled.  If
						// a feature has command line overrides, these should overwrite the
						// default settings for the feature.
						if (state.Level == FeatureLevel.Beta && !state.DirectlyEnabled && !state.DirectlyDisabled)
						{
							state.IsEnabled = IsBetaFeatureEnabled(state, value);
						}
					}
					// The field is assigned after the loop, but the loop passes the new value
					// explicitly, so the order does not affect the result.
					inBetaMode = value;
				}
			}
			get { return inBetaMode; }
		}

		public override void LoadFeaturesFromAssembly(Assembly assembly, string resourceName)
		{
			// A null stream means the resource name did not match, so a descriptive exception is
			// thrown here instead of failing later inside the XML reader.
			Stream stream = assembly.GetManifestResourceStream(resourceName);
			if (stream == null)
			{
				throw new InvalidOperationException(string.Format("XML features resource '{0}' not found in assembly '{1}'", resourceName, assembly.GetName()));
			}
			XmlTextReader reader = new XmlTextReader(stream);
			// Clearing the resolver stops external entities and DTDs from being fetched while the
			// features XML is read.
			reader.XmlResolver = null;
			// The assembly's simple name becomes the translation context for every feature loaded
			// from this resource.
			loadFeaturesFromXmlTextReader(reader, getTranslationContextForAssembly(assembly));
		}

		private string getTranslationContextForAssembly(Assembly assembly)
		{
			return assembly.GetName().Name;
		}

		/// <summary>
		/// Strings and files are loaded with a null translation context.
		/// </summary>
		internal void LoadFeaturesFromXMLString(string xml)
		{
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			reader.XmlResolver = null;
			loadFeaturesFromXmlTextReader(reader, null);
		}

		private void loadFeaturesFromXmlTextReader(XmlTextReader reader, string translationContext)
		{
			XmlMiniElement document = XmlMiniNode.ParseXmlDocument(reader, new XmlMiniDomUntranslatedMessageFormatter());
			loadFeaturesFromXML(document, translationContext);
		}

		public void LoadFeaturesFromFile(string xmlFilePath)
		{
			XmlMiniElement document = XmlMiniNode.ParseXmlFile(xmlFilePath, new XmlMiniDomUntranslatedMessageFormatter());
			loadFeaturesFromXML(document, null);
		}

		private void loadFeaturesFromXML(XmlMiniElement element, string translationContext)
		{
			if (element.Name != "features")
			{
				throw new InvalidOperationException("top level element must be 'features'");
			}

			// Check that the features element only contains feature children.
			element.CheckElementsAreInSet(new string[] { "feature" });

			// Features already queried through GetFeatureState are collected here rather than
			// thrown at once, so a single exception can list all of them after the loop.
			List<string> featuresStateCalledBeforeLoad = new List<string>();

			// Set the features.
			foreach (XmlMiniElement featureElement in element.Elements)
			{
				// Check that this feature element has the required attributes: a name and a state.
				featureElement.CheckMandatoryAttributes(new string[] { "level", "name" });

				// Check this feature element doesn't have any attributes other than the ones we expect.
				featureElement.CheckAttributesAreInSet(new string[] { "level", "name", "Category", "DisplayText", "UserControllable", "DisabledByDefaultIfUserControllable", "SubCategory" });

				// Check that this feature element doesn't have any child elements.
				featureElement.CheckElementsAreInSet(new string[] { });

				try
				{
					string name = featureElement.Attributes["name"].Value;

					XmlMiniAttribute categoryAttr;
					string category = null;
					if (featureElement.Attributes.TryGetValue("Category", out categoryAttr))
					{
						category = categoryAttr.Value;
					}

					XmlMiniAttribute displayTextAttr;
					string displayText = null;
					if (featureElement.Attributes.TryGetValue("DisplayText", out displayTextAttr))
					{
						displayText = displayTextAttr.Value;
					}

					FeatureLevel level = featureElement.Attributes["level"].GetEnumValue<FeatureLevel>();

					bool userControllable = featureElement.GetDefaultedBooleanAttributeValue("UserControllable", false);

					bool disabledByDefaultIfUserControllable = featureElement.GetDefaultedBooleanAttributeValue("DisabledByDefaultIfUserControllable", false);

					XmlMiniAttribute subCategoryAttr;
					string subCategory = null;
					if (featureElement.Attributes.TryGetValue("SubCategory", out subCategoryAttr))
					{
						subCategory = subCategoryAttr.Value;
					}

					// A feature that was first created by an override or a user choice is reused
					// here, so its direct flags survive and the XML only fills in its definition.
					FeatureState state = GetOrSetFeatureState(name, () => new FeatureState(level));
					if (state.GetFeatureStateHasBeenCalled)
					{
						featuresStateCalledBeforeLoad.Add(name);
						// The level and settings of a feature that has already been queried are
						// left unchanged, because callers may already have acted on the old value.
						continue;
					}
					state.Level = level;
					if (category != null)
					{
						state.Category = category;
					}
					if (displayText != null)
					{
						state.DisplayText = displayText;
					}
					state.TranslationContext = translationContext;
					state.UserControllable = userControllable;
					state.DisabledByDefaultIfUserControllable = disabledByDefaultIfUserControllable;
					// SubCategory is always overwritten, even with null, while Category and
					// DisplayText keep their earlier values when the attribute is absent.
					state.SubCategory = subCategory;

					// Don't override user choices NOR command line settings.
					switch (level)
					{
						// A release feature is enabled unless it was directly disabled. A direct
						// enable leaves it on anyway.
						case FeatureLevel.Release:
							if (!state.DirectlyDisabled)
							{
								state.IsEnabled = true;
							}
							break;
						case FeatureLevel.Beta:
							if (!state.DirectlyEnabled && !state.DirectlyDisabled)
							{
								state.IsEnabled = IsBetaFeatureEnabled(state, InBetaMode);
							}
							break;
						// Off always wins, even over a direct enable.
						case FeatureLevel.Off:
							state.IsEnabled = false;
							break;
					}
				}
				catch (Exception e)
				{
					// Any exception from the block above is rethrown with this element's context
					// added.
					featureElement.RethrowExceptionAddingContextFirst(e);
				}
			}

			if (featuresStateCalledBeforeLoad.Count > 0)
			{
				if (featuresStateCalledBeforeLoad.Count == 1)
				{
					throw new InvalidOperationException(string.Format("LoadFeaturesFromXML has been called with a feature setting for '{0}' after GetFeatureState has been called for it", featuresStateCalledBeforeLoad[0]));
				}
				else
				{
					throw new InvalidOperationException(string.Format("LoadFeaturesFromXML has been called with feature settings for features '{0}' after GetFeatureState has been called for those features", String.Join(", ", featuresStateCalledBeforeLoad)));
				}
			}
		}

		/// <summary>
		/// This returns false without throwing when the root element is not 'features'. DisplayText
		/// values may repeat in the list, but subcategories are added only once.
		/// </summary>
		public static bool ReadAllFeatureDisplayText(XmlTextReader reader, out List<string> labels)
		{
			labels = new List<string>();

			XmlMiniElement document = XmlMiniNode.ParseXmlDocument(reader, new XmlMiniDomUntranslatedMessageFormatter());

			if (document.Name != "features")
			{
				return false;
			}

			// Check that the features element only contains feature children.
			document.CheckElementsAreInSet(new string[] { "feature" });

			// Set the features.
			foreach (XmlMiniElement featureElement in document.Elements)
			{
				string displayText = null;
				XmlMiniAttribute displayTextAttr;
				if (featureElement.Attributes.TryGetValue("DisplayText", out displayTextAttr))
				{
					displayText = displayTextAttr.Value;
				}

				if (!String.IsNullOrEmpty(displayText))
				{
					labels.Add(displayText);
				}

				string subCategory = null;
				XmlMiniAttribute subCategoryAttr;
				if (featureElement.Attributes.TryGetValue("SubCategory", out subCategoryAttr))
				{
					subCategory = subCategoryAttr.Value;
				}

				if (!String.IsNullOrEmpty(subCategory) && !labels.Contains(subCategory))
				{
					labels.Add(subCategory);
				}
			}

			return true;
		}

		/// <summary>
		/// Sets features which are considered development features; ONLY features set with this
		/// method will be enabled (although they might not physically exist in the code).
		/// This is useful for running or saving history scripts because history scripts contain
		/// the set of development features used in the script.
		/// </summary>
		/// <param name="featuresSeperatedByCommas">The name(s) of features set as development
		/// features; multiple features should be seperated by commas.</param>
		public void SetDevelopmentFeatures(string featuresSeperatedByCommas)
		{
			// Overrides are rejected in beta mode and after any lookup, so a feature's state
			// cannot change once it has been read.
			if (InBetaMode)
			{
				throw new InvalidOperationException(string.Format("SetDevelopmentFeatures has been called when RuntimeFeatureStatus is in beta mode"));
			}
			if (HasGetFeatureStateBeenCalled)
			{
				throw new InvalidOperationException((string.Format("SetDevelopmentFeatures has been called after GetFeatureState.  GetFeatureState was called for the following features: {0}",
														String.Join(", ", GetFeatureDiagnostics().Keys))));
			}

			// An empty string applies no overrides. Whitespace alone, however, produces a feature
			// with an empty name.
			if (featuresSeperatedByCommas != "")
			{
				String[] featureNames = featuresSeperatedByCommas.Split(',').Select(f => f.Trim()).ToArray();
				foreach (string origFeatureName in featureNames)
				{
					string featureName = origFeatureName;
					bool enableFeature = true;
					// The "=off" suffix is matched without regard to case. For example, "A.B=OFF"
					// disables A.B, while "A.B" enables it.
					if (featureName.Trim().ToLowerInvariant().EndsWith("=off"))
					{
						enableFeature = false;
						featureName = featureName.Substring(0, featureName.Length - "=off".Length);
					}
					// Names that are not defined in XML are created as development features.
					FeatureState state = GetOrSetFeatureState(featureName.Trim(), () => new FeatureState(FeatureLevel.Development));
					if (enableFeature)
					{
						if (state.DirectlyDisabled)
						{
							throw new InvalidOperationException(string.Format("Feature {0} has been directly disabled, it cannot also be directly enabled", featureName));
						}
						// A direct enable cannot switch on a feature whose level is Off.
						state.IsEnabled = (state.Level != FeatureLevel.Off);
						state.DirectlyEnabled = true;
					}
					else
					{
						if (state.DirectlyEnabled)
						{
							throw new InvalidOperationException(string.Format("Feature {0} has been directly enabled, it cannot also be directly disabled", featureName));
						}
						state.IsEnabled = false;
						state.DirectlyDisabled = true;
					}
					// The entry is recorded as the user wrote it, suffix included, so
					// ActiveFeatureOverrideString reproduces the input list.
					activeFeatureOverrides.Add(origFeatureName);
				}
			}
		}

		public override void SetUserChoices(Dictionary<string, bool> newValues)
		{
				base.SetUserChoices(newValues);
				// Every key passed in is saved, even when its value equals the default.
				SaveUserChoices(newValues.Keys);
		}

		public void SaveUserChoices(IEnumerable<String> includeTheseIfDefault)
		{
      if (DontPersistUserChoices)
				return;

			persistence.Save(GetUserControlSettings(includeTheseIfDefault));
		}

		public void LoadUserChoices()
		{
      if (DontPersistUserChoices)
				return;

			Dictionary<String, bool> newValues = persistence.Load();
			foreach (KeyValuePair<String, bool> kv in newValues)
			{
				// Stored choices for features not yet defined are created as beta features, and
				// later XML loading fills in their real level.
				GetOrSetFeatureState(kv.Key, () => new FeatureState(FeatureLevel.Beta)).UserControlSetting = kv.Value;
			}
		}

    /// <summary>
    /// When this is true, loading and saving user choices are both skipped.
    /// </summary>
    internal static bool DontPersistUserChoices;

    internal IDisposable UseRegistry(IRegistry registry)
    {
      return persistence.UseRegistry(registry);
    }

    private bool inBetaMode = false;
		UserControllableFeaturePersistence persistence = new UserControllableFeaturePersistence();

    private List<string> activeFeatureOverrides = new List<string>();
    public string ActiveFeatureOverrideString
		{
			get { return String.Join(",", activeFeatureOverrides); }
		}

		public string ChangedFeatureOverrideString
		{
			get
			{
				// DebugLog can be running without the feature being enabled, so it is added here
				// to make the change list reflect that it is on.
				List<string> result = GetChangedFeatureDiagnostics();
				// If Debug Log is enabled, add it, since DebugLog class is in another module and we can't change FeatureChangeList directly.
				if (DebugLog.IsStarted)
				{
					if (!this.GetFeatureState("Framework.DebugLog").IsEnabled)
					{
						// DebugLog was forced on somehow without actually changing it or overriding it; add it to the DiffFeature list.
						result.Add("Framework.DebugLog");
					}
				}

				return String.Join(",", result);
			}
		}
	}

}
