/*
 * Creates objects through a parameterless constructor, using a small IL method built once per type
 * and binding-flag pair and kept in a static dictionary. CreateInstance reads the cache under a
 * lock and builds a missing delegate outside it. It adds the new delegate only if no other thread
 * stored one meanwhile, so each key keeps the first delegate stored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace Melmedex.Utilities
{
    #region Core
    public class FastCreateInstance
    {
        private static System.Collections.Generic.Dictionary<Pair<Type, BindingFlags>, Func<object>> _creaters = new Dictionary<Pair<Type, BindingFlags>, Func<object>>();
        private static object _lock = new object();

        public static object CreateInstance(Type type, BindingFlags access)
        {
            // Without Instance in the flags, the constructor lookup in generateCreater would find
            // no instance constructor.
            if ((access & BindingFlags.Instance) != BindingFlags.Instance)
            {
                throw new ArgumentException("access flags must contain the Instance flag");
            }

            var pair = new Pair<Type, BindingFlags>(type, access);
            Func<object> creater;
            lock (_lock)
            {
                _creaters.TryGetValue(pair, out creater);
            }

            if (creater == null)
            {
                creater = generateCreater(type, access);
                lock (_lock)
                {
                    if (!_creaters.ContainsKey(pair))
                        _creaters.Add(pair, creater);
                }
            }

            return creater();
        }

        public static object CreateInstance(Type type)
        {
            return CreateInstance(type, BindingFlags.Public | BindingFlags.Instance);
        }

        private static Func<object> generateCreater(Type type, BindingFlags access)
        {
            var ctor = type.GetConstructor(access, null, new Type[0], null);

            // Value types need no declared constructor: they are built by zero-initialising a
            // local with initobj and boxing it, giving the same value as default.
            if (!type.IsValueType && ctor == null)
            {
                throw new MissingMethodException("No parameterless constructor defined for this object.");
            }

            if (type.IsValueType)
            {
                var dm = new DynamicMethod("DM$LormeLix_FastCreateInstance_" + type.FullName.Replace('.', '_'), typeof(object), null, type);
                var gen = dm.GetILGenerator();
                var local = gen.DeclareLocal(type);
                gen.Emit(OpCodes.Ldloca_S, local);
                gen.Emit(OpCodes.Initobj, type);
                gen.Emit(OpCodes.Ldloc_0);
                gen.Emit(OpCodes.Box, type);
                gen.Emit(OpCodes.Ret);
                return (Func<object>)dm.CreateDelegate(typeof(Func<object>));
            }
            else
            {
                // Reference types call the found constructor with newobj. The dynamic method is
                // tied to the type, so it can reach non-public constructors when the flags select
                // them.
                var dm = new DynamicMethod("DM$LormeLix_FastCreateInstance_" + type.FullName.Replace('.', '_'), typeof(object), null, type);
                var gen = dm.GetILGenerator();
                gen.Emit(OpCodes.Newobj, ctor);
                gen.Emit(OpCodes.Ret);
                return (Func<object>)dm.CreateDelegate(typeof(Func<object>));
            }
        }
    }
    #endregion
}
