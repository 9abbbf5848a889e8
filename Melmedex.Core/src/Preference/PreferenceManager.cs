/*
 * Builds a fixed tree of preference categories and preferences as entities of a private
 * ProjectDataModel when constructed, then loads saved values over their defaults. _entities maps
 * each entity reference to its PreferenceCategoryEntity or PreferenceEntity. _preferences maps
 * preference names to the same PreferenceEntity objects. Value methods look up by name through
 * Get, and Find looks up by reference. A parent category must be added before anything placed in
 * it, since AddCategory and Add read the parent's entry and cast it. Save writes only the values
 * that differ from their defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Preference.Queries;

namespace Melmedex.Core.Preference
{
    /// <summary>
    /// The user's preferences: each is an entity (in its category) of the manager's own data
    /// model, so the preferences dialog reaches it by data reference. Saved values are kept in
    /// Preferences.xml in the user's data folder; a value equal to its default is not written.
    /// </summary>
    public class PreferenceManager
    {
        private const string PreferenceType = "Preference";
        private const string CategoryType = "PreferenceCategory";

        /// <summary>
        /// Holds only preference and category entities, all in the one container made in the
        /// constructor.
        /// </summary>
        private readonly ProjectDataModel _model = new ProjectDataModel();
        private readonly DataContainerReference _container;
        /// <summary>
        /// Categories and preferences share this map, so Find may return either kind and
        /// GetVisibility tells them apart by type.
        /// </summary>
        private readonly Dictionary<DataReference, object> _entities = new Dictionary<DataReference, object>();
        /// <summary>
        /// The name index used by Get, Save and Load; categories are not in it.
        /// </summary>
        private readonly Dictionary<string, PreferenceEntity> _preferences = new Dictionary<string, PreferenceEntity>();
        /// <summary>
        /// Categories added with a null parent, in the order added; the constructor adds one,
        /// MainPreferences.
        /// </summary>
        private readonly List<DataReference> _roots = new List<DataReference>();

        public PreferenceManager(string filePath)
        {
            FilePath = filePath;
            _model.RegisterType(new DataEntitySpec(PreferenceType));
            _model.RegisterType(new DataEntitySpec(CategoryType));
            _container = _model.AddContainer("Preferences", "Preferences");

            // The roots are preference systems (the dialog names the set by the root); their categories are its pages.
            DataReference system = AddCategory(null, "MainPreferences", Locale.Message.Format("Options"), true);
            DataReference appearance = AddCategory(system, "Appearance", Locale.Message.Format("Appearance"), true);
            Add(appearance, "NumberOfSignificantDigits", Locale.Message.Format("Number of Significant Digits"), new IntegerSpec<int> { Min = 1, Max = 15, Default = 4 });
            Add(appearance, "WrapTextInTable", Locale.Message.Format("Wrap Text in Tables"), new BooleanSpec { Default = false });
            Add(appearance, "ShowTextOnToolbars", Locale.Message.Format("Show Text on Toolbars"), new BooleanSpec { Default = true });
            Add(appearance, "ShowBetaOptions", Locale.Message.Format("Beta Options"), new BooleanSpec { Default = false });
            Add(appearance, "Language", Locale.Message.Format("Language"), new StringSpec { Default = "en-us" });
            DataReference projects = AddCategory(system, "ProjectManagement", Locale.Message.Format("Project Management"), true);
            Add(projects, "NumberOfRecentlyUsedFiles", Locale.Message.Format("Number of Recently Used Files"), new IntegerSpec<int> { Min = 1, Max = 20, Default = 10 });
            Add(projects, "AutoDeterminePermanentFilesFolder", Locale.Message.Format("Determine the Default Folder Automatically"), new BooleanSpec { Default = true });
            Add(projects, "ProjectPermanentFilesFolder", Locale.Message.Format("Default Folder for Permanent Files"),
                new DirectoryPathSpec { Default = Environment.GetFolderPath(Environment.SpecialFolder.Personal) });
            // Runs last so every preference already exists; saved entries whose names are not
            // registered above are ignored.
            Load();
        }

        /// <summary>The file the saved values are kept in.</summary>
        public string FilePath { get; private set; }

        public IList<DataReference> Roots
        {
            // A new list on each call, so callers cannot add or remove the manager's roots.
            get { return _roots.ToList(); }
        }

        public PreferenceEntity Get(string name)
        {
            PreferenceEntity preference;
            // Null is checked first because a Dictionary lookup throws on a null key; a null name
            // ends in the not-found exception instead.
            if (name != null && _preferences.TryGetValue(name, out preference))
                return preference;
            throw new DataEntityNotFoundException(Locale.Message.Format("There is no preference \"{0}\".", name));
        }

        /// <summary>The entity of the named preference.</summary>
        public DataReference GetReference(string name)
        {
            PreferenceEntity preference = Get(name);
            // Searches every entity for the same PreferenceEntity object; Add puts each registered
            // preference into _entities, so a name that passed Get finds its reference.
            return _entities.First(e => e.Value == preference).Key;
        }

        /// <summary>How the named category or preference is shown.</summary>
        public Visibility GetVisibility(string name)
        {
            // Categories are searched first, so a name that is neither a category nor a preference
            // throws from Get.
            PreferenceCategoryEntity category = _entities.Values.OfType<PreferenceCategoryEntity>().FirstOrDefault(c => c.Name == name);
            return category != null ? category.Visibility : Get(name).Visibility;
        }

        public object GetValue(string name)
        {
            return Get(name).GetValue();
        }

        public void SetValue(string name, object value)
        {
            Get(name).SetValue(value);
        }

        public void Reset(string name)
        {
            PreferenceEntity preference = Get(name);
            // Goes through SetValue so the default passes the spec's Validate like any other
            // value.
            preference.SetValue(preference.GetDefault());
        }

        /// <summary>The preference or category behind a reference of this manager, or null.</summary>
        public object Find(DataReference reference)
        {
            object entity;
            return reference != null && _entities.TryGetValue(reference, out entity) ? entity : null;
        }

        public void Save()
        {
            // Values equal to their default are left out. For example, NumberOfSignificantDigits
            // at 4 writes nothing, while at 6 it writes a Preference element named
            // NumberOfSignificantDigits with text 6. Equals compares the boxed values, so a boxed
            // 4 equals the default 4.
            var root = new XElement("Preferences", _preferences.Values
                .Where(p => !Equals(p.GetValue(), p.GetDefault()))
                .Select(p => new XElement("Preference", new XAttribute("name", p.Name),
                    Convert.ToString(p.GetValue(), CultureInfo.InvariantCulture))));
            // Creates the folder when missing; CreateDirectory does nothing when it already
            // exists.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XDocument(root).Save(FilePath);
        }

        private void Load()
        {
            // With no file, every preference keeps its default.
            if (!File.Exists(FilePath))
                return;
            foreach (XElement element in XDocument.Load(FilePath).Root.Elements("Preference"))
            {
                PreferenceEntity preference;
                // A missing name attribute becomes "", which matches no preference, so the element
                // is skipped. The element text is a string, so turning "6" into a spec's int is up
                // to that spec's Validate.
                if (_preferences.TryGetValue((string)element.Attribute("name") ?? "", out preference))
                    preference.SetValue(element.Value);
            }
        }

        private DataReference AddCategory(DataReference parent, string name, string displayText, bool isBranch)
        {
            // The model entity gets the category's name, which is also what GetVisibility matches
            // on.
            DataReference reference = _model.AddEntity(_container, CategoryType, name);
            _entities[reference] = new PreferenceCategoryEntity(name, displayText, isBranch);
            // A null parent makes a root; any other parent must be a category already added here,
            // or the lookup or cast throws.
            if (parent == null)
                _roots.Add(reference);
            else
                ((PreferenceCategoryEntity)_entities[parent]).ChildCategories.Add(reference);
            return reference;
        }

        private void Add(DataReference category, string name, string displayText, DataSpec spec)
        {
            // Preferences go into the same container as the categories.
            DataReference reference = _model.AddEntity(_container, PreferenceType, name);
            var preference = new PreferenceEntity(name, displayText, spec, category);
            _entities[reference] = preference;
            _preferences[name] = preference;
            ((PreferenceCategoryEntity)_entities[category]).ChildPreferences.Add(reference);
        }
    }
}
