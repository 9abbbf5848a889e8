/*
 * Keeps one name-to-type registry for each BaseType and builds instances by looking up a
 * registered name, then calling the constructor whose parameter types match the runtime types of
 * the arguments.
 */
using System;
using System.Collections.Generic;

namespace LormeLix
{
	public static class Factory<BaseType> where BaseType : class
	{
		#region Methods

		public static BaseType CreateInstance(string typeName, params object[] args)
		{
			// An unregistered name throws KeyNotFoundException here, before the try block.
			System.Type concreteType = _concreteTypes[typeName];
			System.Type[] types = System.Type.GetTypeArray(args);
			// Null when no constructor matches; the failure this causes on Invoke is caught below
			// and wrapped.
			System.Reflection.ConstructorInfo ctor =  concreteType.GetConstructor(types);
			try
			{
				return ctor.Invoke(args) as BaseType;
			}
			catch (Exception ex)
			{
				throw new System.InvalidOperationException("Error instantiating \"" + typeName + "\" [" + concreteType.ToString() + ": " + typeof(BaseType) + "]: " + ex.Message, ex);
			}
		}

		public static string[] GetRegisteredTypes()
		{
			string[] names = new string[_concreteTypes.Count];
			_concreteTypes.Keys.CopyTo(names, 0);

			return names;
		}

		public static bool HasRegisteredType(string typeName)
		{
			return (_concreteTypes.ContainsKey(typeName));
		}

		public static void RegisterType(System.Type concreteType)
		{
			RegisterType(concreteType, concreteType.Name);
		}

		public static void RegisterType(System.Type concreteType, string typeName)
		{
			// Registering an existing name replaces its type rather than throwing.
			_concreteTypes[typeName] = concreteType;
		}

		public static void UnregisterType(System.Type concreteType)
		{
			UnregisterType(concreteType.Name);
		}

		public static void UnregisterType(string typeName)
		{
			_concreteTypes.Remove(typeName);
		}

		#endregion

		#region Members

		/// <summary>
		/// Being static in a generic class, each closed BaseType gets its own dictionary.
		/// </summary>
		static Dictionary<string, System.Type> _concreteTypes = new Dictionary<string, System.Type>();

		#endregion
	}
}
