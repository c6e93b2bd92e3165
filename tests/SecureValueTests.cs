/*
 * Covers SecureValue and CSecureVar: values round-trip, bytes changed directly in protected
 * storage trigger NotifyEvent's callback, each primitive type keeps its value and sign, and a type
 * wider than eight bytes or a mismatched wrapper type is refused. xUnit builds a new instance for
 * each fact, so the constructor registers a fresh callback each time and falsified counts only
 * that fact's detections.
 */
using System;
using SvWrap;
using SVModule;
using Xunit;

namespace Tests
{
    // The tamper-resistant values: SvWrap.SecureValue<T> over SVModule.CSecureVar<T>.
    public class SecureValueTests
    {
        // Reaches the protected storage the way memory tampering would.
        class Tampered<T> : CSecureVar<T> where T : IConvertible
        {
            public Tampered(T value) : base(value) { }
            /// <summary>
            /// An XOR with 0x5A alters the first byte of whichever storage slot is current, so the
            /// next Get reads changed bytes.
            /// </summary>
            public void FlipActiveByte() { m_pstStrg[GetCurrentStrgIndex()].acStorage[0] ^= 0x5A; }
        }

        int falsified;

        public SecureValueTests()
        {
            NotifyEvent.SetCallback(() => falsified++);
        }

        [Fact]
        public void ValueSetIsReadBack()
        {
            var value = new SecureValue<int>(typeof(int));
            Assert.Equal(0, value.get());
            Assert.True(value.set(-123456));
            Assert.Equal(-123456, value.get());
            // The loop makes fifty writes. The last is i = 49, which gives 49 × 7919 = 388031, and
            // none of them may trigger the callback.
            for (int i = 0; i < 50; ++i)
            {
                value.set(i * 7919);
            }
            Assert.Equal(49 * 7919, value.get());
            Assert.Equal(0, falsified);
        }

        [Fact]
        public void ValueAlteredBehindItsBackRaisesTheFalsificationCallback()
        {
            var value = new Tampered<int>(42);
            Assert.Equal(42, value.Get());
            Assert.Equal(0, falsified);

            value.FlipActiveByte();
            int read = value.Get();

            // Exactly one detection is expected, and the value read back is no longer 42.
            Assert.Equal(1, falsified);
            Assert.NotEqual(42, read);
        }

        [Fact]
        public void FloatingPointKeepsItsFractionAndSmallTypesTheirSign()
        {
            Assert.Equal(3.25f, new CSecureVar<float>(3.25f).Get());
            Assert.Equal(-0.1, new CSecureVar<double>(-0.1).Get());
            Assert.Equal((short)-2, new CSecureVar<short>(-2).Get());
            Assert.Equal((sbyte)-3, new CSecureVar<sbyte>(-3).Get());
            Assert.Equal((ushort)40000, new CSecureVar<ushort>(40000).Get());
            Assert.Equal('\u9000', new CSecureVar<char>('\u9000').Get());
            Assert.Equal(3000000000u, new CSecureVar<uint>(3000000000u).Get());
            Assert.Equal(long.MinValue + 1, new CSecureVar<long>(long.MinValue + 1).Get());
            Assert.True(new CSecureVar<bool>(true).Get());
        }

        [Fact]
        public void TypesWiderThanEightBytesAreRefused()
        {
            // A decimal takes 16 bytes, so Set refuses it and returns false.
            var value = new CSecureVar<decimal>();
            Assert.False(value.Set(1.5m));
        }

        [Fact]
        public void WrapperGivenAnotherTypeThanItsOwnThrows()
        {
            // The Type passed to the wrapper must be T itself. Passing long for an int wrapper
            // throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new SecureValue<int>(typeof(long)));
        }
    }
}
