using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QT.CustomMarshalers
{
    /// <summary>
    /// This is the wrapper structure for the C++ ArrayStruct object. 
    /// The assimilation between this and the C++ ArrayStruct is based on the order in which members are declared in here. 
    /// The order is first element in this structure is the first element in the C++ structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ArrayStruct
    {
        #region Data fields

        /// <summary>
        /// The pointer to the array.
        /// </summary>
        private IntPtr _pArray;

        /// <summary>
        /// The length of the array.
        /// </summary>
        private Int32 _length;

        /// <summary>
        /// Indicates whether the array was created in Managed memory or Unmanaged memory.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        private Boolean _createdInManagedMemory;

        #endregion Data fields

        #region Constructors/Destructors/Cleaning up

        /// <summary>
        /// Constructs a new instance of this class from the array supplied.
        /// </summary>
        /// <param name="pArray">Pointer to the array</param>
        /// <param name="length">The length of the array.</param>
        public ArrayStruct(IntPtr pArray, Int32 length)
        {
            // Used for arrays allocated on the managed side, so the flag is always true here.
            _pArray = pArray;
            _length = length;
            // Structs read back from native memory may carry false. That sends cleanup to the
            // native delete routine instead of FreeHGlobal. The field is marshaled as one byte, so
            // the C++ member must be a single byte too.
            _createdInManagedMemory = true;
        }
        #endregion Constructors//Destructors/Cleaning up

        #region Properties
        
        /// <summary>
        /// Returns the value of the array pointer.
        /// </summary>
        public IntPtr ArrayPointer
        {
            get
            {
                return _pArray;
            }
        }

        /// <summary>
        /// Returns the value of the arrray length.
        /// </summary>
        public Int32 Length
        {
            get
            {
                return _length;
            }
        }

        /// <summary>
        /// Returns the value of the CreatedInManagedMemory flag.
        /// </summary>
        public Boolean CreatedInManagedMemory
        {
            get
            {
                // Read by CleanUpNativeData to choose how the memory is freed.
                return _createdInManagedMemory;
            }
        }
        #endregion Properties
    }
}
