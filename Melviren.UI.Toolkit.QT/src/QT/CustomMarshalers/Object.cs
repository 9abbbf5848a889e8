/*
 * Carries an arbitrary managed object across the native boundary inside a ByteArrayStruct header,
 * which also points to the object's assembly-qualified type name. A serializable object is written
 * as BinaryFormatter bytes copied into unmanaged memory. Any other object, or a serializable one
 * whose serialization throws, is stored as a GCHandle value in a pointer-sized block, which keeps
 * the object alive until the handle is freed. MarshalNativeToManaged reverses whichever form the
 * Serialized flag names. CleanUpNativeData releases the handle, payload, type string and header,
 * or passes headers not flagged as managed-made to the native delete export.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Melmedex.UI.Toolkit.QT.CustomMarshalers
{
    /// <summary>
    /// ByteArrayStruct used by Object marshaling
    /// </summary>
    struct ByteArrayStruct
    {
        IntPtr _pData;

        int _size;

        IntPtr _pTypeString;

        /// <summary>
        /// I1 makes each flag a single byte in the native layout rather than the default four-byte
        /// BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        bool _createdInManagedMemory;

        [MarshalAs(UnmanagedType.I1)]
        bool _serialized;

        public ByteArrayStruct(IntPtr pData, int size, IntPtr pTypeString, bool serialized)
        {
            _pData = pData;
            _size = size;
            _pTypeString = pTypeString;
            // In the shown code, only this constructor sets the flag. Every header built here is
            // therefore freed with FreeHGlobal by CleanUpNativeData, while a header filled in by
            // native code can carry false.
            _createdInManagedMemory = true;
            _serialized = serialized;
        }

        public IntPtr DataPointer
        {
            get { return _pData; }
        }

        public int Size
        {
            get { return _size; }
        }

        public IntPtr TypeStringPointer
        {
            get { return _pTypeString; }
        }

        public bool CreatedInManagedMemory
        {
            get { return _createdInManagedMemory; }
        }

        public bool Serialized
        {
            get { return _serialized; }
        }
    }

    /// <summary>
    /// Custom Marshaler for Object.
    /// </summary>
    class Object
    {
        /// <summary>
        /// One shared instance, created on the first GetInstance call and reused after that.
        /// </summary>
        static Object _instance = null;

        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_Object")]
        static extern void delete_melviren_qt_Object(IntPtr pByteArray);

        /// <summary>
        /// The cookie is never read, so every call returns the same lazily created instance.
        /// </summary>
        public static Object GetInstance(string cookie)
        {
            if (_instance == null)
            {
                _instance = new Object();
            }
            return _instance;
        }

        public static void CleanUpManagedData(object ManagedObj)
        {

            // Nothing to do
        }

        public static void CleanUpNativeData(IntPtr pNativeData)
        {
            // The header is copied before anything is freed, so DeleteManagedObject can still read
            // the payload and type-string pointers from the copy.
            ByteArrayStruct byteArrayStruct = (ByteArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(ByteArrayStruct));
            if (byteArrayStruct.CreatedInManagedMemory)
            {
                DeleteManagedObject(pNativeData, byteArrayStruct);
            }
            else
            {
                DeleteUnmanagedObject(pNativeData);
            }
        }
        public static IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // This method has no catch, so a null ManagedObj throws here before any allocation.
            Type type = ManagedObj.GetType();
            // The type name is stored as a UTF-16 string in its own HGlobal block, which
            // DeleteManagedObject frees along with the payload.
            IntPtr pTypeString = Marshal.StringToHGlobalUni(type.AssemblyQualifiedName);
            IntPtr pData = IntPtr.Zero;
            int dataSize = 0;
            bool serialized = false;

            // Serialization is tried only for types marked serializable. If it throws, serialized
            // stays false and the GCHandle path below runs instead.
            if (type.IsSerializable == true)
            {
                serialized = MarshalManagedToNative_Serializable(ManagedObj, out pData, out dataSize);
            }

            if (!serialized)
                MarshalManagedToNative_NonSerializable(ManagedObj, out pData, out dataSize);


            ByteArrayStruct byteArrayStruct = new ByteArrayStruct(pData, dataSize, pTypeString, serialized);
            IntPtr pByteArrayStruct = Marshal.AllocHGlobal(Marshal.SizeOf(byteArrayStruct));
            Marshal.StructureToPtr(byteArrayStruct, pByteArrayStruct, false);
            return pByteArrayStruct;
        }
        public static object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // A null native pointer maps to a null object.
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }
            ByteArrayStruct byteArrayStruct = (ByteArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(ByteArrayStruct));

            Type type = Type.GetType(Marshal.PtrToStringUni(byteArrayStruct.TypeStringPointer));

            // The header's Serialized flag, not the object's type, chooses how the payload is read
            // back.
            if (byteArrayStruct.Serialized)
            {
                return MarshalNativeToManaged_Serializable(byteArrayStruct.DataPointer, byteArrayStruct.Size);
            }
            else
            {
                return MarshalNativeToManaged_NonSerializable(byteArrayStruct.DataPointer, byteArrayStruct.Size);
            }

        }


        static bool MarshalManagedToNative_Serializable(object managedObj, out IntPtr pData, out int dataSize)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            try
            {
                // Serialization can throw for a marked type that has non-serializable fields. The
                // catch reports this with a false result and zeroed outputs so the caller falls
                // back to a handle.
                formatter.Serialize(ms, managedObj);
            }
            catch
            {
               pData = IntPtr.Zero;
               dataSize = 0;
               return false;
            }

            byte[] dataArray = ms.ToArray();
            dataSize = dataArray.Length;
            // The payload block is exactly as long as the stream, so a 57-byte stream gets 57
            // bytes allocated and copied.
            pData = Marshal.AllocHGlobal(dataSize);
            Marshal.Copy(dataArray, 0, pData, dataSize);

            return true;
        }

        static void MarshalManagedToNative_NonSerializable(object managedObj, out IntPtr pData, out int dataSize)
        {
            // The payload is one pointer-sized slot that holds the handle value: 8 bytes in a
            // 64-bit process, 4 bytes in a 32-bit one.
            dataSize = IntPtr.Size;
            pData = Marshal.AllocHGlobal(dataSize);
            // A normal handle keeps the object from being collected for as long as the handle
            // exists. DeleteManagedObject is what frees it.
            IntPtr gcHandle = (IntPtr)GCHandle.Alloc(managedObj);
            Marshal.WriteIntPtr(pData, gcHandle);
        }

        static object MarshalNativeToManaged_Serializable(IntPtr pData, int dataSize)
        {
            byte[] dataArray = new byte[dataSize];
            Marshal.Copy(pData, dataArray, 0, dataSize);

            MemoryStream ms = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            ms.Write(dataArray, 0, dataArray.Length);
            // The stream is rewound after writing so that Deserialize starts from the first byte.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return formatter.Deserialize(ms);
        }

        static object MarshalNativeToManaged_NonSerializable(IntPtr pData, int dataSize)
        {
            // This reads the handle value back and returns its current target. The handle stays
            // allocated until cleanup.
            IntPtr pNonSerialized = Marshal.ReadIntPtr(pData);
            GCHandle handle = GCHandle.FromIntPtr(pNonSerialized);
            return handle.Target;
        }

        /// <summary>
        /// Deletes a Object Object allocated in Managed Memory
        /// </summary>
        static void DeleteManagedObject(IntPtr pNativeData, ByteArrayStruct byteArrayStruct)
        {
            if (!byteArrayStruct.Serialized)
            {
                // The handle is freed before the payload block, because its value is read out of
                // that block.
                GCHandle.FromIntPtr(Marshal.ReadIntPtr(byteArrayStruct.DataPointer)).Free();
            }
            Marshal.FreeHGlobal(byteArrayStruct.DataPointer);
            Marshal.FreeHGlobal(byteArrayStruct.TypeStringPointer);
            Marshal.FreeHGlobal(pNativeData);
        }

        /// <summary>
        /// Deletes a Object Object allocated in Unmanaged Memory
        /// </summary>
        static void DeleteUnmanagedObject(IntPtr pNativeData)
        {
            delete_melviren_qt_Object(pNativeData);
        }
    }
}
