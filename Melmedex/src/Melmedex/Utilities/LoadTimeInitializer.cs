/*
 * Runs a public static InitializeOnLoad method for each type named by a
 * LoadTimeInitializerAttribute on an assembly. Install first hooks the AppDomain's AssemblyLoad
 * event so that later loads are handled. It then scans the assemblies already loaded, skipping any
 * whose first dotted name part is in the ignored list.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Melmedex.Utilities
{
    public static class LoadTimeInitializer
    {
        public static void Install()
        {
            if (!_installed)
            {
                AppDomain.CurrentDomain.AssemblyLoad -= OnAssemblyLoad;
                AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
                InvokeInitializersForExistingAssemblies();
                // The flag is set only after the scan, so if an initializer throws, a later
                // Install call retries.
                _installed = true;
            }
        }

        private static void InvokeInitializersForExistingAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // For example, "System.Xml" yields "System" and is skipped, while "Melmedex.Core"
                // yields "Melmedex" and is processed.
                string[] families = assembly.GetName().Name.Split('.');

                if (!_ignoredAssemblyFamilies.Contains(families[0]))
                {
                    InvokeAssemblyInitializers(assembly);
                }
            }
        }

        public static void InvokeAssemblyInitializers(Assembly assembly)
        {
            object[] attrs = Attribute.GetCustomAttributes(assembly, typeof(LoadTimeInitializerAttribute), false);
            foreach (object o in attrs)
            {
                LoadTimeInitializerAttribute initializer = o as LoadTimeInitializerAttribute;
                if (initializer != null)
                {
                    InvokeInitializer(initializer.Type);
                }
            }
        }

        private static void InvokeInitializer(Type type)
        {
            // Invoke passes no arguments, so the method must take no parameters.
            MethodInfo method = type.GetMethod("InitializeOnLoad", BindingFlags.Static | BindingFlags.Public);
            if (method != null)
            {
                method.Invoke(null, null);
            }
            else
            {
                throw new InvalidOperationException("Type does not have InitializeOnLoad method: " + type);
            }
        }

        /// <summary>
        /// Assemblies arriving here are not checked against the ignored list.
        /// </summary>
        private static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            InvokeAssemblyInitializers(args.LoadedAssembly);
        }

        private static bool _installed = false;

        // Initializers are only run for assemblies that aren't part of the core system.
        private static string[] _ignoredAssemblyFamilies =
            {"mscorlib", "System", "Mono", "nunit"};
    }
}
