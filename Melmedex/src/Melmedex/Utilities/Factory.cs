using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities
{
    // typename is FullName

    /// <summary>
    /// A class factory that can store a registry of class types.
    /// </summary>
    /// <typeparam name="BaseType"></typeparam>
    [Published(SupportLevel.MelmedexInternal)]
    public static class Factory<BaseType> where BaseType : class
    {
        /// <summary>
        /// The delegate type lets callers register a parameterless lambda without casting it to
        /// Delegate.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)] public delegate BaseType NoArgumentCreator();

        /// <summary>
        /// A single registry per BaseType, shared process-wide through the generic static field.
        /// </summary>
        static FactoryObj<BaseType> _impl = new FactoryObj<BaseType>();

        /// <summary>
        /// Create an instance of the requested type.
        /// If the type is not registered, an exception is thrown.
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        [Published(SupportLevel.MelmedexInternal)]
        static public BaseType CreateInstance(string typeName, params object[] arguments)
        {
            // Registered types are looked up before creator delegates. Names missing from both
            // throw KeyNotFoundException.
            return _impl.CreateInstance(typeName, arguments);
        }

        /// <summary>
        /// Return a list of registered types.
        /// </summary>
        /// <returns></returns>
        [Published(SupportLevel.MelmedexInternal)]
        static public ReadOnlyCollection<string> GetRegisteredTypes()
        {
            return _impl.GetRegisteredTypes();
        }

        /// <summary>
        /// Check if a type is registered.
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        [Published(SupportLevel.MelmedexInternal)]
        static public bool HasRegisteredType(string typeName)
        {
            return _impl.HasRegisteredType(typeName);
        }

        /// <summary>
        /// Register a concrete type by its FullName.
        /// </summary>
        /// <param name="concreteType"></param>
        [Published(SupportLevel.MelmedexInternal)]
        static public void RegisterType(Type concreteType)
        {
            _impl.RegisterType(concreteType);
        }

        /// <summary>
        /// Register a concrete type with a symbolic string.
        /// </summary>
        /// <param name="concreteType"></param>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        static public void RegisterType(Type concreteType, string typeName)
        {
            _impl.RegisterType(concreteType, typeName);
        }

        /// <summary>
        ///  Register a creator function.
        /// </summary>
        /// <param name="creator"></param>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        static public void RegisterType(Delegate creator, string typeName)
        {
            _impl.RegisterType(creator, typeName);
        }

        /// <summary>
        /// Register a parameterless creator function.
        /// </summary>
        /// <param name="creator"></param>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        static public void RegisterType(NoArgumentCreator creator, string typeName)
        {
            _impl.RegisterType(creator, typeName);
        }

        /// <summary>
        /// Unregister a concret type by its FullName.
        /// </summary>
        /// <param name="concreteType"></param>
        [Published(SupportLevel.MelmedexInternal)]
        static public void UnregisterType(Type concreteType)
        {
            _impl.UnregisterType(concreteType);
        }

        /// <summary>
        /// Unregister a concrete type by its string.
        /// </summary>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        static public void UnregisterType(string typeName)
        {
            _impl.UnregisterType(typeName);
        }
    }

    /// <summary>
    /// A class factory that can store a registry of class types.
    /// This is the actual object implementation.
    /// A singleton instantiation is provided by Factory<BaseType>.
    /// </summary>
    /// <typeparam name="BaseType"></typeparam>
    [Published(SupportLevel.MelmedexInternal)]
    public class FactoryObj<BaseType> where BaseType : class
    {
        [Published(SupportLevel.MelmedexInternal)] public delegate BaseType NoArgumentCreator();
        Dictionary<string, Type> _concreteTypes = new Dictionary<string, Type>();
        Dictionary<string, Delegate> _creationDelegates = new Dictionary<string, Delegate>();

        /// <summary>
        /// Create an instance of the requested type.
        /// If the type is not registered, an exception is thrown.
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        [Published(SupportLevel.MelmedexInternal)]
        public BaseType CreateInstance(string typeName, params object[] arguments)
        {
            BaseType result;
            Type concreteType;
            if (_concreteTypes.TryGetValue(typeName, out concreteType))
            {
                // The constructor is chosen by the exact runtime types of the arguments. A null
                // argument fails here, and a constructor with a base-type parameter is not found.
                // When no constructor matches, GetConstructor returns null, and the Invoke call
                // then throws.
                Type[] argTypes = Type.GetTypeArray(arguments);
                ConstructorInfo constructorInfo = concreteType.GetConstructor(argTypes);

                try
                {
                    // A constructed object that is not a BaseType comes back as null rather than
                    // throwing.
                    result = constructorInfo.Invoke(arguments) as BaseType;
                }
                catch(TargetInvocationException tie)
                {
                    // The wrapped exception is unwrapped, so callers see the constructor's own
                    // error message and inner exception.
                    throw new InvalidOperationException("Error instantiating \"" + typeName + "\" [" + concreteType.ToString() + ": " + typeof(BaseType).ToString() +
                        "]: " + tie.InnerException.Message, tie.InnerException);
                }
            }
            else
            {
                Delegate del = _creationDelegates[typeName];

                try
                {
                    // The arguments must match the delegate's parameters in both number and type.
                    // A mismatch throws ArgumentException, which is not wrapped here.
                    result = (BaseType)del.DynamicInvoke(arguments);
                }
                catch(TargetInvocationException tie)
                {
                    throw new InvalidOperationException("Error instantiating \"" + typeName + "\" [" + typeof(BaseType).ToString() +
                        "] with callback: " + tie.InnerException.Message, tie.InnerException);
                }
            }

            return result;
        }

        /// <summary>
        /// Return a list of registered types.
        /// </summary>
        /// <returns></returns>
        [Published(SupportLevel.MelmedexInternal)]
        public ReadOnlyCollection<string> GetRegisteredTypes()
        {
            // A name registered both as a type and as a creator appears twice in this list.
            string[] typeNames = new string[_concreteTypes.Count + _creationDelegates.Count];
            _concreteTypes.Keys.CopyTo(typeNames, 0);
            _creationDelegates.Keys.CopyTo(typeNames, _concreteTypes.Count);
            return new ReadOnlyCollection<string>(new List<string>(typeNames));
        }

        /// <summary>
        /// Check if a type is registered.
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        [Published(SupportLevel.MelmedexInternal)]
        public bool HasRegisteredType(string typeName)
        {
            return _concreteTypes.ContainsKey(typeName) || _creationDelegates.ContainsKey(typeName);
        }

        /// <summary>
        /// Register a concrete type by its FullName.
        /// </summary>
        /// <param name="concreteType"></param>
        [Published(SupportLevel.MelmedexInternal)]
        public void RegisterType(Type concreteType)
        {
            RegisterType(concreteType, concreteType.FullName);
        }

        /// <summary>
        /// Register a concrete type with a symbolic string.
        /// </summary>
        /// <param name="concreteType"></param>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        public void RegisterType(Type concreteType, string typeName)
        {
            // Registering a type overwrites an earlier entry, whereas registering a delegate under
            // an existing name throws.
            _concreteTypes[typeName] = concreteType;
        }

        /// <summary>
        ///  Register a creator function.
        /// </summary>
        /// <param name="creator"></param>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        public void RegisterType(Delegate creator, string typeName)
        {
            // A duplicate name throws ArgumentException.
            _creationDelegates.Add(typeName, creator);
        }

        /// <summary>
        /// Register a parameterless creator function.
        /// </summary>
        /// <param name="creator"></param>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        public void RegisterType(NoArgumentCreator creator, string typeName)
        {
            RegisterType((Delegate)creator, typeName);
        }

        /// <summary>
        /// Unregister a concret type by its FullName.
        /// </summary>
        /// <param name="concreteType"></param>
        [Published(SupportLevel.MelmedexInternal)]
        public void UnregisterType(Type concreteType)
        {
            UnregisterType(concreteType.FullName);
        }

        /// <summary>
        /// Unregister a concrete type by its string.
        /// </summary>
        /// <param name="typeName"></param>
        [Published(SupportLevel.MelmedexInternal)]
        public void UnregisterType(string typeName)
        {
            // Removes the name from both registries. Absent names are ignored.
            _concreteTypes.Remove(typeName);
            _creationDelegates.Remove(typeName);
        }
    }
}
