/*
 * Base for configuration modules: subclasses declare the modules they depend on in
 * RegisterDependenciesCore and add their Autofac registrations in LoadCore.
 */
using Melmedex.Utilities.Ioc;

namespace Melmedex.Utilities.Ioc
{
    public class ConfigurationModule : IConfigurationExtension
    {
        /// <summary>
        /// Non-null only while RegisterDependencies is running, which is what lets
        /// RegisterDependency reject calls made at any other time.
        /// </summary>
        ModuleRegister _moduleRegisterForAddingDependencies;

        protected void RegisterDependency<T>() where T : ConfigurationModule
        {
            if (_moduleRegisterForAddingDependencies == null)
            {
                throw new System.InvalidOperationException("RegisterDependency can only be called inside override of RegisterDependenciesCore");
            }

            // Resolving the dependency through the register loads that module into the container
            // before the calling module's own LoadCore runs.
            _moduleRegisterForAddingDependencies.GetOrExtendConfigurationBuilderFor<T>();
        }

        protected virtual void RegisterDependenciesCore()
        {
        }

        protected virtual void LoadCore(Autofac.ContainerBuilder builder)
        {
        }

        internal void RegisterDependencies(ModuleRegister moduleRegister)
        {
            _moduleRegisterForAddingDependencies = moduleRegister;
            RegisterDependenciesCore();
            _moduleRegisterForAddingDependencies = null;
        }

        void IConfigurationExtension.Load(Autofac.ContainerBuilder builder)
        {
            LoadCore(builder);
        }
    }
}
