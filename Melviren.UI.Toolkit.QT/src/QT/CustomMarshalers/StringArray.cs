/*
 * Implements ICustomMarshaler for string arrays, with each interface method forwarding to a public
 * static version that other code can also call directly. A marshaled array is a header holding a
 * count and a pointer to a block of pointer-sized slots, and each slot points to a separately
 * allocated UTF-16 string. MarshalManagedToNative builds this layout and MarshalNativeToManaged
 * reads it back. CleanUpNativeData frees each string, then the slot block, then the header, or
 * passes headers not flagged as managed-made to the native delete export.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Melmedex.UI.Toolkit.QT.CustomMarshalers
{
    class StringArray : ICustomMarshaler
    {
        /// <summary>
        /// One shared instance, created on the first GetInstance call and reused after that.
        /// </summary>
        static StringArray _instance = null;

        struct StringArrayStruct
        {
            IntPtr _pStringArray;

            int _length;

            [MarshalAs(UnmanagedType.I1)]
            bool _createdInManagedMemory;

            public StringArrayStruct(IntPtr pStringArray, int length)
            {
                _pStringArray = pStringArray;
                _length = length;
                // Headers built in managed code always carry true, which routes them to
                // FreeHGlobal on cleanup.
                _createdInManagedMemory = true;
            }
            public IntPtr StringArrayPointer
            {
                get { return _pStringArray; }
            }

            public int Length
            {
                get { return _length; }
            }

            public bool CreatedInManagedMemory
            {
                get { return _createdInManagedMemory; }
            }
        }

        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_StringArray")]
        static extern void delete_melviren_qt_StringArray(IntPtr pStrArray);

        /// <summary>
        /// The runtime calls this static method to obtain the marshaler. The cookie is ignored and
        /// one shared instance is returned.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            if (_instance == null)
            {
                _instance = new StringArray();
            }
            return _instance;
        }

        public static void CleanUpManagedData(object ManagedObj)
        {

            // Nothing to do
        }

        public static void CleanUpNativeData(IntPtr pNativeData)
        {
            // The header is copied first so its count and slot pointer survive while the blocks
            // are freed.
            StringArrayStruct stringArrayStruct = (StringArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(StringArrayStruct));
            if (stringArrayStruct.CreatedInManagedMemory)
            {
                DeleteManagedObject(pNativeData, stringArrayStruct);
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
                string[] strings = ManagedObj as string[];
                // Null or any non-string[] input throws here, and the catch below turns that into
                // IntPtr.Zero.
                if (strings == null) throw new ArgumentException("Invalid input parameter. Managed object must be a string[].");

                int length = strings.Length;
                int intPtrSize = IntPtr.Size;

                // There is one slot per string. Three strings in a 64-bit process need 3 * 8 = 24
                // bytes of slots, plus one separate block per string.
                IntPtr stringsArray = Marshal.AllocHGlobal(intPtrSize * length);
                for (int i = 0; i < length; i++)
                {
                    IntPtr pInt = new IntPtr(stringsArray.ToInt64() + (intPtrSize * i));
                    // Each string gets its own UTF-16 block, and the slot receives that block's
                    // address. A null element produces a zero slot.
                    Marshal.StructureToPtr(Marshal.StringToHGlobalUni(strings[i]), pInt, false);
                }

                StringArrayStruct stringArrayStruct = new StringArrayStruct(stringsArray, length);
                IntPtr pStringArrayStruct = Marshal.AllocHGlobal(Marshal.SizeOf(stringArrayStruct));
                Marshal.StructureToPtr(stringArrayStruct, pStringArrayStruct, false);

                return pStringArrayStruct;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        public static object MarshalNativeToManaged(IntPtr pNativeData)
        {
            try
            {
                // The header copy supplies the count and slot address. Nothing is freed here.
                StringArrayStruct stringArrayStruct = (StringArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(StringArrayStruct));
                int length = stringArrayStruct.Length;
                IntPtr[] values = new IntPtr[length];
                // All slot values are read first, and then each one is dereferenced as a string.
                CopyIntPtrArray(stringArrayStruct.StringArrayPointer, values, length);

                string[] strings = new string[length];
                for (int i = 0; i < length; i++)
                {
                    // A zero slot comes back as a null element.
                    strings[i] = Marshal.PtrToStringUni(values[i]);
                }

                return strings;
            }
            catch (Exception)
            {
                // Any exception while reading yields an empty array.
                return new string[0];
            }
        }

        static void CopyIntPtrArray(IntPtr source, IntPtr[] dest, int length)
        {
            for (int i = 0; i < length; i++)
            {
                // Offsets use IntPtr.Size, so the same code reads 4-byte slots in a 32-bit process
                // and 8-byte slots in a 64-bit one. On 64-bit, slot 3 is 24 bytes in.
                int offset = IntPtr.Size * i;
                IntPtr pInt = new IntPtr(source.ToInt64() + offset);
                dest[i] = (IntPtr)Marshal.PtrToStructure(pInt, typeof(IntPtr));
            }
        }

        /// <summary>
        /// Deletes a StringArray Object allocated in Unmanaged Memory
        /// </summary>
        static void DeleteUnmanagedObject(IntPtr pStringArrayStruct)
        {
            delete_melviren_qt_StringArray(pStringArrayStruct);
        }

        /// <summary>
        /// Deletes a StringArray Object allocated in Managed Memory
        /// </summary>
        static void DeleteManagedObject(IntPtr pStringArrayStruct, StringArrayStruct stringArrayStruct)
        {
            int length = stringArrayStruct.Length;
            IntPtr[] values = new IntPtr[length];
            // The slot values are copied out before any freeing, because the slot block itself
            // holds the string addresses.
            CopyIntPtrArray(stringArrayStruct.StringArrayPointer, values, length);

            for (int i = 0; i < length; i++)
            {
                // Each string block is freed first. A zero slot left by a null element makes
                // FreeHGlobal do nothing.
                Marshal.FreeHGlobal(values[i]);
            }

            // The slot block is freed only after every string it points to, and the header is
            // freed last.
            Marshal.FreeHGlobal(stringArrayStruct.StringArrayPointer);
            Marshal.FreeHGlobal(pStringArrayStruct);
        }

        void ICustomMarshaler.CleanUpManagedData(object ManagedObj)
        {
            CleanUpManagedData(ManagedObj);
        }

        void ICustomMarshaler.CleanUpNativeData(IntPtr pNativeData)
        {
            CleanUpNativeData(pNativeData);
        }

        int ICustomMarshaler.GetNativeDataSize()
        {
            // -1 is the size ICustomMarshaler expects for data that is not a value type.
            return -1;
        }

        IntPtr ICustomMarshaler.MarshalManagedToNative(object ManagedObj)
        {
            return MarshalManagedToNative(ManagedObj);
        }

        object ICustomMarshaler.MarshalNativeToManaged(IntPtr pNativeData)
        {
            return MarshalNativeToManaged(pNativeData);
        }
    }
}
