using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QT.CustomMarshalers
{
    /// <summary>
    /// Custom marshaling routines for converting a Managed array of Floats to and from an unmanaged
    /// array of Floats.
    /// </summary>
    internal class FloatArray : ICustomMarshaler
    {
        #region Data fields

        /// <summary>
        /// The only marshaler instance that needs to exist since the marshaling routines are all stateless.
        /// </summary>
        protected static FloatArray _instance = null;

        #endregion Data fields

        #region Native methods

        /// <summary>
        /// Frees a float array struct that was built on the native side. Only called when
        /// CreatedInManagedMemory is false.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_FloatArray")]
        private static extern void delete_melviren_qt_FloatArray(IntPtr pFloatArray);

        #endregion Native methods

        #region Constructors/Destructors/Cleaning Up

        /// <summary>
        /// Gets a ICustomMarshaler instance necesary for marshaling operations.
        /// </summary>
        /// <param name="cookie">
        /// An arbitrary string value that can be passed at time of registration.
        /// </param>
        /// <returns>
        /// An instance of ICustomMarshaler.
        /// </returns>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            // Created on first request. Every later call returns the same instance.
            if (_instance == null)
            {
                _instance = new FloatArray();
            }

            return _instance;
        }

        /// <summary>
        /// Cleans up the managed data passed in.
        /// </summary>
        /// <remarks>
        /// There's isn't anything to cleanup that the System can't deal
        /// with from the standpoint of our constructed custom array.
        /// </remarks>
        /// <param name="ManagedObj">The managed object to
        /// be destroyed.</param>
        public static void CleanUpManagedData(object ManagedObj)
        {}

        /// <summary>
        /// Cleans up the unmanaged data.
        /// </summary>
        /// <param name="pNativeData">The unmanaged object to be destroyed.</param>
        public static void CleanUpNativeData(IntPtr pNativeData)
        {
            // pNativeData must point to an ArrayStruct. The flag read from it decides which
            // allocator frees the memory.
            ArrayStruct arrayStruct = (ArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(ArrayStruct));

            if (arrayStruct.CreatedInManagedMemory)
            {
                // Managed-built data is two HGlobal blocks, the element buffer and the struct.
                // Both are released.
                DeleteManagedObject(pNativeData, arrayStruct);
            }
            else
            {
                // The native delete routine receives the struct pointer, not the element pointer.
                DeleteUnmanagedObject(pNativeData);
            }
        }

        /// <summary>
        /// Gets the size of the native data to be marshalled.
        /// </summary>
        /// <remarks>
        /// Normal return will be the element size of the array (4 for float).
        /// Since we create the array in C++, we don't know the number of elements
        /// </remarks>
        /// <returns>
        /// Not implemented. Throws a not implemented exception.
        /// </returns>
        public static int GetNativeDataSize()
        {
            throw new System.NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Converts the managed data to unmanaged data.
        /// </summary>
        /// <param name="ManagedObj">The managed object to be converted.</param>
        /// <returns>
        /// A pointer to the COM+ 2.0 structure that wraps a C-style array.
        /// </returns>
        public static IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // Any failure in this block returns IntPtr.Zero instead of throwing, so callers must
            // test for zero.
            try
            {
                // cast the ManagedObj to an array of floats
                float[] data = ManagedObj as float[];

                // Null input also fails this test, because is returns false for null. Null
                // therefore yields IntPtr.Zero.
                if (!(ManagedObj is float[]))
                {
                    throw new System.ArgumentException(
                        string.Format("Invalid input parameter. Managed object must be a {0}[].",
                        typeof(float)));
                }

                // get a copy of the number of elements
                int numberOfElements = data.Length;

                // allocate the unmanged memory for the array of floats
                IntPtr pArray = Marshal.AllocHGlobal(
                    Marshal.SizeOf(typeof(float))*numberOfElements);

                // copy the managed data to unmanaged memory
                CopyArrayToUnmanagedMemory(data, pArray, numberOfElements);

                // fill in our custom array structure
                ArrayStruct arrayStruct = new ArrayStruct(pArray, numberOfElements);

                // convert our custom array structure to
                // native memory
                IntPtr pNativeData = Marshal.AllocHGlobal(Marshal.SizeOf<ArrayStruct>(arrayStruct));

                // fDeleteOld is false because pNativeData was just allocated and holds nothing to
                // free. Ten floats take 4 bytes each, giving a 40-byte element block plus one
                // struct block. CleanUpNativeData frees both.
                Marshal.StructureToPtr<ArrayStruct>(arrayStruct, pNativeData, false);

                // The caller owns the result and must pass it to CleanUpNativeData.
                return pNativeData;
            }
            catch (System.Exception)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Converts the unmanaged data to managed data.
        /// </summary>
        /// <param name="pNativeData">
        /// A pointer to the unmanaged data to be wrapped by a managed object.
        /// </param>
        /// <returns>
        /// A reference to the managed instance of the data passed in as
        /// an array of floats.
        /// </returns>
        public static object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // A zero pointer or a negative length ends in the catch and returns an empty array
            // instead of throwing.
            try
            {
                // obtain our unmanaged structure
                ArrayStruct arrayStruct = (ArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(ArrayStruct));

                // obtain a copy of the array length
                int iLength = arrayStruct.Length;

                // s/t to hold the data copied from unmanaged memory into
                float[] managedData = new float[iLength];

                // copy the data over to the managed data
                CopyArrayFromUnmanagedMemory(arrayStruct.ArrayPointer, managedData,
                    iLength);

                // The floats are copied, so the caller must still release pNativeData with
                // CleanUpNativeData.
                return managedData;
            }
            catch (System.Exception)
            {
                // return an empty array if the native data could not be read
                return new float[0];
            }
        }
        #endregion Constructors/Destructors/Cleaning Up

        #region Methods

        /// <summary>
        /// This is the managed to unmanaged copy routine.  The Marshal::Copy
        /// method is provided in the Framework for this purpose.
        /// </summary>
        /// <param name="values">[in] The managed array holding the data to copy.</param>
        /// <param name="dest">[out] The C-style array.</param>
        /// <param name="length">[in] The length of the C-style array.</param>
        protected static void CopyArrayToUnmanagedMemory(Single[] values, IntPtr dest,
            Int32 length)
        {
            // length counts elements, not bytes. Ten floats copy 40 bytes into the block.
            Marshal.Copy(values, 0, dest, length);
        }

        /// <summary>
        /// This is the unmanaged to managed copy routine.  The Marshal::Copy
        /// method is provided in the Framework for this purpose.
        /// </summary>
        /// <param name="source">[in] The C-style array.</param>
        /// <param name="values">[out] The array to hold the destination copied data in managed form.</param>
        /// <param name="length">[in] The length of the C-style array.</param>
        protected static void CopyArrayFromUnmanagedMemory(IntPtr source, Single[] values,
            Int32 length)
        {
            // length counts elements. values must hold at least that many floats.
            Marshal.Copy(source, values, 0, length);
        }

        /// <summary>
        /// This is the method to delete the memory allocated in an unmanaged
        /// manner which cannot be freed by the Garbage Collector.
        /// </summary>
        /// <remarks>
        /// Call the native method that corresponds to the new allocation method.
        /// </remarks>
        /// <param name="pArrayStruct">[in] The array struct to be deleted.</param>
        protected static void DeleteUnmanagedObject(IntPtr pArrayStruct)
        {
            // The struct pointer goes to the native routine, which pairs with the native-side
            // allocation.
            delete_melviren_qt_FloatArray(pArrayStruct);
        }

        /// <summary>
        /// This is the method to delete the memory allocated in an managed CLR
        /// manner which cannot be freed by the Garbage Collector.
        /// </summary>
        /// <param name="pArrayStruct">[in] The pointer to the structure to be deleted.</param>
        /// <param name="arayStruct">[in] The data block to be deleted.</param>
        private static void DeleteManagedObject(IntPtr pArrayStruct, ArrayStruct arayStruct)
        {
            // free the memory associated with the array itself
            Marshal.FreeHGlobal(arayStruct.ArrayPointer);

            // free the memory associated with the array structure
            Marshal.FreeHGlobal(pArrayStruct);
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
            return GetNativeDataSize();
        }

        IntPtr ICustomMarshaler.MarshalManagedToNative(object ManagedObj)
        {
            return MarshalManagedToNative(ManagedObj);
        }

        object ICustomMarshaler.MarshalNativeToManaged(IntPtr pNativeData)
        {
            return MarshalNativeToManaged(pNativeData);
        }
        #endregion Methods
    }
}
