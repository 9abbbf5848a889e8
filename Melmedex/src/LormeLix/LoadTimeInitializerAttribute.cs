using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ICSLocal = ICSharpCode.SharpZipLib;
using System.Collections;

namespace LormeLix
{
    /// <summary>This attribute is used by specific static classes that require static initialization by
    /// loading the class type, but otherwise are never explicitly referenced by any code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class LoadTimeInitializerAttribute : Attribute
    {
        /// <summary>
        /// Each attribute names one type; that type must expose a public static parameterless
        /// InitializeOnLoad method or the initializer throws when the assembly is examined.
        /// </summary>
        public LoadTimeInitializerAttribute(Type type)
        {
            Type = type;
        }

        public Type Type;
    }

    /// <summary>
    /// This class identifies all assemblies with LoadTimeInitializerAttribute custom attributes and
    /// statically initializes (loads) the specified types by invoking the type's InitializeOnLoad method,
    /// which must be a public static method.
    /// 
    /// The Install method must be called to setup load time notification for future assemblies loaded into
    /// the current AppDomain and to examine existing assemblies loaded into the AppDomain.
    /// </summary>
    public static class LoadTimeInitializer
    {
        static bool _installed = false;

        // opt-out assemblies: ignore all assemblies based these assembly families
        static string[] _ignoredAssemblyFamilies =
            new string[] { "mscorlib", "System", "nunit" };

        /// <summary>
        /// Subscribing before scanning means an assembly loaded during the scan is still examined.
        /// _installed is set only afterwards, so a throwing initializer leaves Install callable
        /// again, and a repeat call would add a second event handler.
        /// </summary>
        static public void Install()
        {
            if (!_installed)
            {
                // when a new assembly is loaded into this AppDomain, examine it for LoadTimeInitializerAttributes
                AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(OnAssemblyLoad);

                // examine assemblies already loaded into AppDomain for LoadTimeInitializerAttributes
                InvokeInitializersForExistingAssemblies();

                _installed = true;
            }
        }

        // Iterate through all assemblies in the AppDomain that don't match the opt-out assembly name
        // patterns and examine them for LoadTimeInitializerAttributes. For each such attribute, invoke
        // its associated initializers.
        //
        // This function is typically called immediately after calling Install.
        private static void InvokeInitializersForExistingAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // get the assembly name up to the first dot separator (e.g. will return "System" for
                // "System.Security" namespace assemblies).
                string assemblyFamily = assembly.GetName().Name.Split('.')[0];
                // The array is cast to ICollection<string> to use Contains without LINQ.
                if (!((ICollection<string>)_ignoredAssemblyFamilies).Contains(assemblyFamily))
                {
                    InvokeAssemblyInitializers(assembly);
                }
            }
        }

        // Invoke initializers in attributes of the specified assembly
        private static void InvokeAssemblyInitializers(Assembly assembly)
        {
            // check whether assembly has associated LoadTimeInitializerAttributes
            object[] attributes = Attribute.GetCustomAttributes(
                                                    assembly,
                                                    typeof(LoadTimeInitializerAttribute),
                                                    false);

            foreach (Attribute attribute in attributes)
            {
                LoadTimeInitializerAttribute theAttr = attribute as LoadTimeInitializerAttribute;
                if (theAttr != null)
                {
                    InvokeInitializer(theAttr.Type);
                }
            }
        }

        // Invoke initializers for the specified type
        private static void InvokeInitializer(Type type)
        {
            // The lookup is case-sensitive and needs an exact name. An overload set named
            // InitializeOnLoad makes GetMethod throw AmbiguousMatchException.
            MethodInfo mi = type.GetMethod("InitializeOnLoad", BindingFlags.Public | BindingFlags.Static);
            if (mi != null)
            {
                // Any exception from the initializer comes back wrapped in
                // TargetInvocationException.
                mi.Invoke(null, null);
            }
            else
            {
                throw new Exception("Type does not have InitializeOnLoad method: " + type);
            }
        }

        /// <summary>
        /// Newly loaded assemblies are not filtered by the ignored families, unlike those already
        /// loaded at Install time.
        /// </summary>
        private static void OnAssemblyLoad(Object sender, AssemblyLoadEventArgs args)
        {
            InvokeAssemblyInitializers(args.LoadedAssembly);
        }
    }
}
