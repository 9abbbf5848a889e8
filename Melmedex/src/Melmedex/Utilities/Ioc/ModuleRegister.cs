/*
 * Process-wide register that loads each configuration module type into one shared
 * ConfigurationBuilder at most once, loading its declared dependencies first.
 */
using System;
using Melmedex.Utilities.Collections;

namespace Melmedex.Utilities.Ioc
{
    public class ModuleRegister
    {
        static readonly ModuleRegister _instance = new ModuleRegister();

        readonly Set<Type> _extendedModules = new Set<Type>();
        readonly ConfigurationBuilder
            _configurationBuilder = new ConfigurationBuilder();

        public static ConfigurationBuilder GetOrExtendBuilderFor<T>() where T : ConfigurationModule
        {
            return _instance.GetOrExtendConfigurationBuilderFor<T>();
        }

        public ConfigurationBuilder GetOrExtendConfigurationBuilderFor<T>() where T : ConfigurationModule
        {
            var moduleType = typeof (T);
            // The type is recorded only after the module and its dependencies have been loaded.
            // Activator.CreateInstance needs a parameterless constructor on the module type.
            if (_extendedModules.Contains(moduleType) == false)
            {
                var module = (ConfigurationModule) Activator.CreateInstance(moduleType);
                module.RegisterDependencies(this);
                _configurationBuilder.ExtendFor(module);
                _extendedModules.Add(moduleType);
            }

            return _configurationBuilder;
        }
    }
}
