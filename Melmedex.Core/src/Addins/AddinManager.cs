/*
 * Finds and holds the add-ins. LoadAddins scans a folder tree for DLLs, Load creates each
 * qualifying exported class of an assembly, and Register stores the add-in and announces it. The
 * add-in list is guarded by locking on itself. Each registration raises AddinEvent first and then
 * publishes the same event through the kernel's event manager, waiting until it has been handled.
 * A DLL whose loading or add-in creation throws is reported as an error event, and the scan goes
 * on with the next file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Melmedex.Core.Events;
using Melmedex.Core.Messaging;

namespace Melmedex.Core.Addins
{
    /// <summary>
    /// Loads the add-ins: each assembly in the add-in folder (or a folder below it) whose public
    /// class named "...Addin" can be created is one. Every load is published on the topic "Addin".
    /// </summary>
    public class AddinManager
    {
        public delegate void AddinManagerEventDelegate(IEvent eventInfo);

        private readonly Kernel _kernel;
        private readonly List<AddinInformation> _addins = new List<AddinInformation>();

        public event AddinManagerEventDelegate AddinEvent;

        public AddinManager(Kernel kernel)
        {
            _kernel = kernel;
        }

        public object GetAddin(string name)
        {
            AddinInformation info = GetAddinInformation(name);
            return info == null ? null : info.Addin;
        }

        public AddinInformation GetAddinInformation(string name)
        {
            // Register does not check for duplicate names, so when two add-ins share a name, the
            // one registered first is returned.
            lock (_addins)
                return _addins.FirstOrDefault(a => a.Name == name);
        }

        public IEnumerable<AddinInformation> GetAddins()
        {
            // Returns a copy, so callers can enumerate it without holding the lock while other
            // threads register add-ins.
            lock (_addins)
                return _addins.ToList();
        }

        public void LoadAddins(string directory)
        {
            // A missing folder is not an error; nothing is loaded.
            if (!Directory.Exists(directory))
                return;
            // Searches subfolders too. An exception anywhere in one file, including an add-in
            // constructor, stops that file's remaining types, but add-ins already registered from
            // it stay.
            foreach (string file in Directory.GetFiles(directory, "*.dll", SearchOption.AllDirectories))
            {
                try
                {
                    Load(Assembly.LoadFrom(file));
                }
                catch (Exception e)
                {
                    _kernel.EventManager.PublishAndWait(MessageExtractor.GetEventForException(e,
                        Locale.Message.Format("Error loading addin {0}", file)));
                }
            }
        }

        public void Load(Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes())
            {
                // Only public, concrete classes whose name ends in "Addin" and that have a public
                // parameterless constructor qualify.
                if (!type.IsClass || type.IsAbstract || !type.Name.EndsWith("Addin") || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                // The add-in is registered under the type's short name without namespace, so two
                // such classes with the same name in different namespaces collide on lookup.
                Register(type.Name, assembly, Activator.CreateInstance(type));
            }
        }

        public void Register(string name, Assembly assembly, object addin)
        {
            lock (_addins)
                _addins.Add(new AddinInformation(name, assembly, addin));
            var loaded = new StandardEvent("AddinInfo", "Addin", "AddinManager");
            loaded.AddData("addinName", name);
            loaded.AddData("operation", "loaded");
            loaded.AddData("userMessage", Locale.Message.Format("Loading addin {0}...", name));
            // The delegate is copied once, so an unsubscribe between the null check and the call
            // cannot leave a null handler to invoke.
            var handler = AddinEvent;
            if (handler != null)
                handler(loaded);
            // Runs after the direct subscribers have been called, with the same event object.
            _kernel.EventManager.PublishAndWait(loaded);
        }
    }
}
