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
            // A negative value, zero and int.MaxValue check that the full int range survives the
            // round trip.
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
            // A non-int array yields IntPtr.Zero rather than an exception.
            Assert.Equal(IntPtr.Zero, IntegerArray.MarshalManagedToNative(new[] { 1f }));
        }
    }
}
