namespace Melmedex.Utilities
{
    using System;
    using System.Reflection;
    using Sdk;

    /// <summary>
    /// Convenience base class to construct lazy, thread-safe singletons.
    /// </summary>
    [Published]
    public abstract class Singleton<ConcreteType> where ConcreteType : class
    {
        /// <summary>
        /// Get the one instance of a singleton class.
        /// This class is thread-safe.
        /// </summary>
        [Published]
        public static ConcreteType Instance
        {
            // The first read triggers InstanceCreator's static constructor, which the runtime runs
            // exactly once, even under concurrent first access.
            get { return InstanceCreator.instance; }
        }

        /// <summary>
        /// For obvious reasons, any derived classes should define a private nonstatic parameterless constructor.
        /// </summary>
        protected Singleton()
        {
        }

        class InstanceCreator
        {
            public static readonly ConcreteType instance;
            
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit.
            static InstanceCreator()
            {
                // Only a non-public parameterless constructor is accepted, so a public one makes
                // this throw. Callers of Instance then see a TypeInitializationException.
                var ctorInfo = typeof(ConcreteType).GetConstructor(
                    BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { }, new ParameterModifier[] { });

                if (ctorInfo == null)
                {
                    throw new InvalidOperationException("Singleton class " + typeof(ConcreteType).Name +
                                                        " has no non-public, parameterless constructor.");
                }
                instance = ctorInfo.Invoke(new Object[] { }) as ConcreteType;
            }
        }
    }
}
