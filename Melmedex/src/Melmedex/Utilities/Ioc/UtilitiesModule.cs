/*
 * Registers this assembly's types through RegisterAssemblyTypesAsDefined, plus the default
 * application configuration.
 */
using System.Reflection;
using Melmedex.Utilities.Apip;
using Autofac;

namespace Melmedex.Utilities.Ioc
{
    public class UtilitiesModule : ConfigurationModule
    {
        protected override void LoadCore(ContainerBuilder builder)
        {
            var mainAssemblyRegistration = builder
                                              .RegisterAssemblyTypesAsDefined(Assembly.GetExecutingAssembly());

            // Under NUnit the read-only and standard Apip types are left out of scanning;
            // otherwise the always-off and null ones are, so each run registers only one of the
            // two sets.
            if (ConfigurationBuilder.IsRunningWithNUnit)
            {
                mainAssemblyRegistration.Except<ReadOnlyApipConfiguration>().Except<StandardApipService>();
            }
            else
            {
                mainAssemblyRegistration.Except<AlwaysOffApipConfiguration>().Except<NullApipService>();
            }

            builder.RegisterInstance(ApplicationConfiguration.DefaultConfiguration).As<IApplicationConfiguration>();
        }
    }
}
