/*
 * Converts between an array of the toolkit's PointF values and a native header struct that points
 * to a contiguous block of those points stored inline. MarshalManagedToNative writes each point at
 * a fixed stride and returns the header's address. MarshalNativeToManaged reads the same layout
 * back into a new array. CleanUpNativeData frees both blocks, or defers to the native delete
 * export, depending on the header's CreatedInManagedMemory flag. Both conversion methods swallow
 * exceptions and return IntPtr.Zero or an empty array instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Melmedex.UI.Toolkit.QT.CustomMarshalers
{
    class PointFArray
    {
        /// <summary>
        /// One shared instance, created on the first GetInstance call and reused after that.
        /// </summary>
        static PointFArray _instance = null;

        /// <summary>
        /// Header layout shared with native code: a pointer to the point block, the element count,
        /// and a one-byte flag that tells CleanUpNativeData who allocated the header.
        /// </summary>
        struct PointFArrayStruct
        {
            IntPtr _pPointFArray;

            int _length;

            [MarshalAs(UnmanagedType.I1)]
            bool _createdInManagedMemory;

            public PointFArrayStruct(IntPtr pPointFArray, int length)
            {
                _pPointFArray = pPointFArray;
                _length = length;
                // Headers built in managed code always carry true, which routes them to
                // FreeHGlobal on cleanup.
                _createdInManagedMemory = true;
            }
            public IntPtr PointFArrayPointer
            {
                get { return _pPointFArray; }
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

        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_PointFArray")]
        static extern void delete_melviren_qt_PointFArray(IntPtr pPointFArray);

        /// <summary>
        /// The cookie is never read, so every call returns the same lazily created instance.
        /// </summary>
        public static PointFArray GetInstance(string cookie)
        {
            if (_instance == null)
            {
                _instance = new PointFArray();
            }
            return _instance;
        }

        public static void CleanUpManagedData(object ManagedObj)
        {
            // Nothing to do
        }

        public static void CleanUpNativeData(IntPtr pNativeData)
        {
            // The header is copied before it is freed, so the point-block pointer stays readable
            // during cleanup.
            PointFArrayStruct pointFArrayStruct = (PointFArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(PointFArrayStruct));
            if (pointFArrayStruct.CreatedInManagedMemory)
            {
                DeleteManagedObject(pNativeData, pointFArrayStruct);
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
                Melmedex.UI.Toolkit.Drawing.PointF[] points = ManagedObj as Melmedex.UI.Toolkit.Drawing.PointF[];
                // Null or any non-PointF[] input throws here, and the catch below turns that into
                // IntPtr.Zero.
                if (points == null) throw new ArgumentException("Invalid input parameter. Managed object must be a Melmedex.UI.Toolkit.Drawing.PointF[].");

                int length = points.Length;
                // The marshaled size of one point sets both the total block size and the stride
                // between points.
                int pointSize = Marshal.SizeOf(typeof(Melmedex.UI.Toolkit.Drawing.PointF));

                // Slot stride is the size of one PointF, so point i is written i * pointSize bytes in,
                // in both 32- and 64-bit processes.
                IntPtr pointsArray = Marshal.AllocHGlobal(pointSize * length);
                for (int i = 0; i < length; i++)
                {
                    // Addresses are computed with 64-bit arithmetic. If a point marshals to 8
                    // bytes, point 2 lands 16 bytes in.
                    IntPtr pInt = new IntPtr(pointsArray.ToInt64() + (pointSize * i));
                    // fDeleteOld is false because the freshly allocated slot holds no earlier
                    // structure.
                    Marshal.StructureToPtr(points[i], pInt, false);
                }

                // The header stores the element count, not the byte size, so the reader recomputes
                // byte offsets using the same pointSize.
                PointFArrayStruct pointFArrayStruct = new PointFArrayStruct(pointsArray, length);
                IntPtr pPointFArrayStruct = Marshal.AllocHGlobal(Marshal.SizeOf(pointFArrayStruct));
                Marshal.StructureToPtr(pointFArrayStruct, pPointFArrayStruct, false);

                return pPointFArrayStruct;
            }
            catch (Exception)
            {
                // Every failure is reported only as IntPtr.Zero.
                return IntPtr.Zero;
            }
        }

        public static object MarshalNativeToManaged(IntPtr pNativeData)
        {
            try
            {
                // The header copy supplies the count and the block address. Neither native block
                // is freed here.
                PointFArrayStruct pointFArrayStruct = (PointFArrayStruct)Marshal.PtrToStructure(pNativeData, typeof(PointFArrayStruct));
                int length = pointFArrayStruct.Length;
                // On the way back, the block is read as inline points, point i at i * pointSize
                // bytes in, as MarshalManagedToNative writes it.
                int pointSize = Marshal.SizeOf(typeof(Melmedex.UI.Toolkit.Drawing.PointF));

                Melmedex.UI.Toolkit.Drawing.PointF[] points = new Melmedex.UI.Toolkit.Drawing.PointF[length];
                for (int i = 0; i < length; i++)
                {
                    IntPtr pInt = new IntPtr(pointFArrayStruct.PointFArrayPointer.ToInt64() + (pointSize * i));
                    // Each point is copied out into the managed array, so the result does not
                    // depend on the native block afterwards.
                    points[i] = (Melmedex.UI.Toolkit.Drawing.PointF)Marshal.PtrToStructure(pInt, typeof(Melmedex.UI.Toolkit.Drawing.PointF));
                }

                return points;
            }
            catch (Exception)
            {
                // Any exception while reading yields an empty array.
                return new Melmedex.UI.Toolkit.Drawing.PointF[0];
            }
        }

        /// <summary>
        /// Reads length pointer-sized values from source, placing value i at i * IntPtr.Size bytes
        /// in.
        /// </summary>
        static void CopyIntPtrArray(IntPtr source, IntPtr[] dest, int length)
        {
            for (int i = 0; i < length; i++)
            {
                int offset = IntPtr.Size * i;
                IntPtr pInt = new IntPtr(source.ToInt64() + offset);
                dest[i] = (IntPtr)Marshal.PtrToStructure(pInt, typeof(IntPtr));
            }
        }

        /// <summary>
        /// Deletes a PointFArray Object allocated in Unmanaged Memory
        /// </summary>
        static void DeleteUnmanagedObject(IntPtr pPointFArrayStruct)
        {
            delete_melviren_qt_PointFArray(pPointFArrayStruct);
        }

        /// <summary>
        /// Deletes a PointFArray Object allocated in Managed Memory
        /// </summary>
        static void DeleteManagedObject(IntPtr pPointFArrayStruct, PointFArrayStruct pointFArrayStruct)
        {
            // The point block is freed before the header block. Both addresses come from the copy
            // made in CleanUpNativeData.
            Marshal.FreeHGlobal(pointFArrayStruct.PointFArrayPointer);
            Marshal.FreeHGlobal(pPointFArrayStruct);
        }
    }
}
