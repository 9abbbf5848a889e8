/*
 * Converts between a managed IntPtr[] and a native header struct that points to a separate,
 * contiguous block of pointer-sized slots. MarshalManagedToNative allocates both blocks with
 * AllocHGlobal and returns the header's address. MarshalNativeToManaged copies the slots back into
 * a new managed array and frees nothing. CleanUpNativeData releases a header either with
 * FreeHGlobal or through the native delete export, choosing by the header's CreatedInManagedMemory
 * flag, so it must run only after any read-back of that header.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QT.CustomMarshalers
{
    public class IntPtrArray
    {
        /// <summary>
        /// One shared instance, created on the first GetInstance call and reused after that.
        /// </summary>
        static IntPtrArray _instance = null;

        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_IntPtrArray")]
        static extern void delete_melviren_qt_IntPtrArray(IntPtr pIntPtrArray);

        /// <summary>
        /// The cookie is never read, so every call returns the same lazily created instance.
        /// </summary>
        public static IntPtrArray GetInstance(string cookie)
        {
            if (_instance == null)
            {
                _instance = new IntPtrArray();
            }
            return _instance;
        }

        public static void CleanUpManagedData(object ManagedObj)
        {

            // Nothing to do
        }

        public static void CleanUpNativeData(IntPtr pNativeData)
        {
            // The header is copied into a managed struct first, so its flag and array pointer stay
            // readable while the blocks are released. Headers whose flag is false go to the native
            // delete export instead.
            ArrayStruct arrayStruct = (ArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(ArrayStruct));
            if (arrayStruct.CreatedInManagedMemory)
            {
                DeleteManagedObject(pNativeData, arrayStruct);
            }
            else
            {
                DeleteUnmanagedObject(pNativeData);
            }
        }
        public static IntPtr MarshalManagedToNative(object ManagedObj)
        {
            try
            {
                // Null or any input that is not an IntPtr[] makes the as-cast yield null and reach
                // the ArgumentException below. The catch turns that into an IntPtr.Zero result.
                IntPtr[] values = ManagedObj as IntPtr[];
                if (values == null)
                {
                    throw new ArgumentException(string.Format("Invalid input parameter. Managed object must be a {0}[].", typeof(IntPtr)));
                }
                int length = values.Length;
                // There is one slot per element. Three pointers in a 64-bit process ask for 8 * 3
                // = 24 bytes, and an empty array asks for 0 bytes.
                IntPtr pArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)) * length);
                CopyArrayToUnmanagedMemory(values, pArray, length);
                ArrayStruct arrayStruct = new ArrayStruct(pArray, length);
                // The header gets its own block, sized from the struct's marshaled layout, and
                // callers receive this block's address.
                IntPtr pArrayStruct = Marshal.AllocHGlobal(Marshal.SizeOf(arrayStruct));
                // fDeleteOld is false because the freshly allocated block holds no earlier
                // structure to release.
                Marshal.StructureToPtr(arrayStruct, pArrayStruct, false);
                return pArrayStruct;
            }
            catch (Exception)
            {
                // Every failure is reported only as IntPtr.Zero, and the exception itself is
                // dropped.
                return IntPtr.Zero;
            }
        }

        public static object MarshalNativeToManaged(IntPtr pNativeData)
        {
            try
            {
                // The header copy supplies the element count and the address of the slot block.
                // Both native blocks stay allocated after this method returns.
                ArrayStruct arrayStruct = (ArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(ArrayStruct));
                int length = arrayStruct.Length;
                IntPtr[] values = new IntPtr[length];
                CopyArrayFromUnmanagedMemory(arrayStruct.ArrayPointer, values, length);
                return values;
            }
            catch (Exception)
            {
                // Any exception while reading the header or the slots yields an empty array
                // instead of propagating.
                return new IntPtr[0];
            }
        }

        /// <summary>
        ///  Copies the given array values to the unmanaged pointer 
        /// </summary>
        protected static void CopyArrayToUnmanagedMemory(IntPtr[] values, IntPtr dest, int length)
        {
            Marshal.Copy(values, 0, dest, length);
        }

        /// <summary>
        /// Copies values from the given unmanaged pointer to the given array
        /// </summary>
        protected static void CopyArrayFromUnmanagedMemory(IntPtr source, IntPtr[] values, int length)
        {
            Marshal.Copy(source, values, 0, length);
        }

        /// <summary>
        /// Deletes a IntPtrArray Object allocated in Unmanaged Memory
        /// </summary>
        protected static void DeleteUnmanagedObject(IntPtr pArrayStruct)
        {
            delete_melviren_qt_IntPtrArray(pArrayStruct);
        }

        /// <summary>
        /// Deletes a IntPtrArray Object allocated in Managed Memory
        /// </summary>
        static void DeleteManagedObject(IntPtr pArrayStruct, ArrayStruct arrayStruct)
        {

            // arrayStruct is a copy read before this call, so freeing the struct block afterwards
            // does not lose ArrayPointer.
            Marshal.FreeHGlobal(arrayStruct.ArrayPointer);
            Marshal.FreeHGlobal(pArrayStruct);
        }
    }
}
