using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Features.Scanning;

namespace Melmedex.Utilities.Ioc
{
    public static class ContainerBuilderExtension
    {
        /// <summary>
        ///  <para>Dependencies injection is reasoned about from a
        ///  client perspective, ie Component A asks for
        ///  Component B - not the reverse. We register a given
        ///  Component as the services (interfaces) it has defined,
        ///  plus as itself.</para>
        /// 
        /// Autofac Guidelines say to use 'RegisterAssemblyTypes' to find all
        /// these thus for this assembly:
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle>
            RegisterAssemblyTypesAsDefined(this ContainerBuilder builder, System.Reflection.Assembly assembly)
        {
            // Generic classes are registered by open definition, once as themselves and once per
            // open interface they implement, before the ordinary scan of the whole assembly.
            try
            {
                // However we might have generic types as well - Autofac recommends registering
                // them with 'RegisterGeneric', which we need to scan the assembly for. Brute force
                // checking each type to see if it is generic seems to the most reliable thing to do.
                foreach (var type in assembly.GetTypes())
                {
                    if (type.IsClass && type.IsGenericType)
                    {
                        registerGeneric(builder, type.GetGenericTypeDefinition(), type.GetGenericTypeDefinition());

                        // Only interfaces still containing generic parameters are taken; closed
                        // interfaces on a generic class are left to the assembly scan below.
                        foreach (var interfaceType in type.FindInterfaces((iType, criteria) => iType.ContainsGenericParameters, null))
                            registerGeneric(builder, type.GetGenericTypeDefinition(), interfaceType.GetGenericTypeDefinition());
                    }
                }

                return builder
                    .RegisterAssemblyTypes(assembly)
                    .AsSelf() // Register it as it's own self
                    .AsImplementedInterfaces() // Register for all interfaces it declares
                    .ExternallyOwned();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // The loader exceptions are written to the console before rethrowing, since the
                // rethrown exception alone does not show which types failed to load.
                Console.Write(Diagnostics.FullExceptionTrace(ex));
                throw;
            }
        }

        static void registerGeneric(ContainerBuilder builder, Type type, Type interfaceType)
        {
            try
            {
                // ExternallyOwned leaves disposal to the caller rather than to the lifetime scope.
                builder.RegisterGeneric(type).As(interfaceType).ExternallyOwned();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    string.Format("Whilst calling Autofac.ContainerBuilder.RegisterGeneric to register {0} as implementing {1} got '{2}'",
                            type.FullName, interfaceType.FullName, ex.Message),
                    ex);
            }
        }
    }
}
