/*
 * Tests the custom marshalers: an array goes to a native block, is read back equal, then freed by
 * the marshaler's own cleanup. IntegerArray is called directly, PointFArray by name through
 * reflection on its assembly.
 */
using System;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Xunit;

namespace Melmedex.Tests
{
    public class QtBackendTests
    {
        [Fact]
        public void IntegerArrayRoundTripsThroughNativeStructAndRejectsOtherTypes()
        {
            // Negative, zero and int.MaxValue values make a lost sign or width fail the
            // comparison.
            IntPtr p = IntegerArray.MarshalManagedToNative(new[] { 7, -3, 0, int.MaxValue });
            Assert.NotEqual(IntPtr.Zero, p);
            try
            {
                Assert.Equal(new[] { 7, -3, 0, int.MaxValue }, (int[])IntegerArray.MarshalNativeToManaged(p));
            }
            finally
            {
                IntegerArray.CleanUpNativeData(p); // built in managed memory: freed without the native library
            }
            // An array of another element type (float) is refused with IntPtr.Zero, so nothing
            // needs freeing.
            Assert.Equal(IntPtr.Zero, IntegerArray.MarshalManagedToNative(new[] { 1f }));
        }

        [Fact]
        public void PointFArrayRoundTripsThroughNativeStruct()
        {
            var marshaler = typeof(IntegerArray).Assembly.GetType("Melmedex.UI.Toolkit.QT.CustomMarshalers.PointFArray");
            var points = new[] { new Melmedex.UI.Toolkit.Drawing.PointF(1.5f, -2f), new Melmedex.UI.Toolkit.Drawing.PointF(3f, 4.25f) };
            // Null is the target because these marshaler methods are static.
            var p = (IntPtr)marshaler.GetMethod("MarshalManagedToNative").Invoke(null, new object[] { points });
            try
            {
                Assert.Equal(points, (Melmedex.UI.Toolkit.Drawing.PointF[])marshaler.GetMethod("MarshalNativeToManaged").Invoke(null, new object[] { p }));
            }
            finally
            {
                marshaler.GetMethod("CleanUpNativeData").Invoke(null, new object[] { p });
            }
        }
    }
}
