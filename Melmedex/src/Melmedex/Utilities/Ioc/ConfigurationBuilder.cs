/*
 * Holds one Autofac container and a current lifetime scope through which callers resolve services.
 * TemporaryRegistration swaps in a child scope carrying extra single-interface instances and
 * returns a handle that restores the previous scope. ExtendFor adds a module's registrations to
 * the container itself.
 */
using System;
using System.Linq;
using Autofac;
using Autofac.Builder;

namespace Melmedex.Utilities.Ioc
{
    public class ConfigurationBuilder
    {
        private readonly IContainer _container;
        /// <summary>
        /// Instances from every TemporaryRegistration still in effect; each new scope registers the
        /// whole accumulated list, not just the latest additions.
        /// </summary>
        private object[] _instancesToBeRegistered = new object[0];
        internal ConfigurationBuilder()
        {
            _container = new ContainerBuilder().Build();
            Scope = _container.BeginLifetimeScope();
        }
        public static bool IsRunningWithNUnit
        {
            get { return _isRunningWithNUnit.Value; }
        }
        public ILifetimeScope Scope { get; private set; }
        /// <summary>
        /// Nested calls stack up: each new scope is begun from the container rather than from the
        /// previous scope, and it carries all instances so far. The returned handle disposes
        /// whatever scope is current when it runs and puts back the earlier list and scope, so
        /// handles need disposing in reverse order of creation.
        /// </summary>
        public IDisposable TemporaryRegistration(params object[] instancesToBeRegistered)
        {
            var oldScope = Scope;
            var oldInstancesToBeRegistered = _instancesToBeRegistered;
            _instancesToBeRegistered = _instancesToBeRegistered.Concat(instancesToBeRegistered).ToArray();
            Scope = _container.BeginLifetimeScope(builder => registerObjectsAsSingleInterfaceTheyImplement(builder, _instancesToBeRegistered));
            return new ScopedOperation(() =>
            {
                _instancesToBeRegistered = oldInstancesToBeRegistered;
                Scope.Dispose();
                Scope = oldScope;
            });
        }
        /// <summary>
        /// Each instance must resolve to exactly one interface. The candidates are all interfaces
        /// of its type, minus those of its base type, minus those inherited by its other
        /// interfaces, minus any from the Moq, Castle.DynamicProxy or System.Runtime.Serialization
        /// namespaces. For class X : Base, IFoo, with IFoo : IBar and Base implementing IBaz, the
        /// set goes from IFoo, IBar, IBaz to IFoo, IBar and then to IFoo.
        /// </summary>
        static void registerObjectsAsSingleInterfaceTheyImplement(ContainerBuilder builder, object[] instancesToBeRegistered)
        {
            foreach (var instanceToBeRegistered in instancesToBeRegistered)
            {
                var directImplementedInterfaces = instanceToBeRegistered.GetType().GetInterfaces();
                var baseType = instanceToBeRegistered.GetType().BaseType;
                var baseTypeInterfaces = baseType == null ? Enumerable.Empty<Type>() : baseType.GetInterfaces();
                var directImplementedInterfacesNotDeriveredFromBase = directImplementedInterfaces.Except(baseTypeInterfaces);
                var mockedBaseInterfaces = directImplementedInterfaces
                    .SelectMany(i => i.GetInterfaces());

                var directImplementedNonMockInterfaces = directImplementedInterfacesNotDeriveredFromBase
                    .Except(mockedBaseInterfaces)
                    .Where(iface => new[] { "Moq", "Castle.DynamicProxy", "System.Runtime.Serialization" }.Contains(iface.Namespace) == false)
                    .ToArray();

                if (directImplementedNonMockInterfaces.Length != 1)
                    throw new InvalidOperationException(string.Format(
                        "object passed to TemporaryRegistration directly implements more than one interface or none: {0}",
                        string.Join(", ", directImplementedNonMockInterfaces.AsEnumerable())));

                var implementedInterface = directImplementedNonMockInterfaces[0];

                builder.Register(c => instanceToBeRegistered) //Register the mocked object...
                    .As(implementedInterface) //...as the common interface all implmentations must directly implement...
                   .SingleInstance() // ...as a single instance...
                   .ExternallyOwned(); //..and let the tests control the lifetimes.
            }
        }
        /// <summary>
        /// Loads the module into a fresh ContainerBuilder, then updates the already-built container
        /// with it instead of building a new one.
        /// </summary>
        internal void ExtendFor(IConfigurationExtension module)
        {
            var containerBuilder = new ContainerBuilder();

            module.Load(containerBuilder);

            containerBuilder.Update(_container);
        }

        /// <summary>
        /// Computed once, from the assemblies loaded when it is first read; an NUnit framework
        /// assembly loaded later is not noticed.
        /// </summary>
        static readonly Lazy<bool> _isRunningWithNUnit = new Lazy<bool>(() => 
            AppDomain.CurrentDomain.GetAssemblies()
                     .Any(assembly =>
                          assembly.FullName.ToLowerInvariant().StartsWith("nunit.framework")));
    }
}
