/*
 * Creates objects through their parameterless constructor by compiling, once per type, a small
 * dynamic method that runs newobj. It caches the resulting delegate in a shared dictionary guarded
 * by a lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace LormeLix
{
    public class FastCreateInstance
    {
        delegate object DoCreate();
        private static Dictionary<Type, DoCreate> _cache = new Dictionary<Type, DoCreate>();
        private static object _lock = new object();

        public static object CreateInstance(Type type)
        {
            DoCreate create;
            lock (_lock)
            {
                _cache.TryGetValue(type, out create);
            }
            // The generator runs outside the lock, so two threads can each build a delegate for
            // one type; only the first is stored, and the other is used just for that call.
            if (create == null)
            {
                create = generateCreater(type);
                lock (_lock)
                {
                    if (!_cache.ContainsKey(type))
                    {
                        _cache.Add(type, create);
                    }
                }
            }
            return create();
        }

        private static DoCreate generateCreater(Type type)
        {
            DynamicMethod method = new DynamicMethod("DM$LormeLix_FastCreateInstance_" + type.FullName.Replace('.', '_') 
                , typeof(object), null, type);
            ILGenerator gen = method.GetILGenerator();
            gen.Emit(OpCodes.Newobj, type.GetConstructor(new Type[0]));
            gen.Emit(OpCodes.Ret);
            return (DoCreate)method.CreateDelegate(typeof(DoCreate));
        }



    }
}
