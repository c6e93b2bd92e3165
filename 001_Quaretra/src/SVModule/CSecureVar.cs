using System;
using UnityEngine;

namespace SVModule
{
    /// <summary>
    /// 보호 변수 클래스 
    /// </summary>
    /// <typeparam name="T">IConvertible</typeparam>
    public class CSecureVar<T> : CSecureVarBase where T : IConvertible
    { 

        /// <summary>
        /// 비어있는 보호 변수 생성
        /// </summary>
        public CSecureVar()
            :base()
        {
            // With no initial value the variable reads as zero.
            Initialize(typeof(T));
        }

        /// <summary>
        /// 바꾸려는 변수를 가지고 보호 변수 생성
        /// </summary>
        /// <param name="value"></param>
        public CSecureVar(T value)
            : base()
        {
            Initialize(typeof(T));

            Set(value);
        }

        /// <summary>
        /// 보호 변수 저장 (setter)
        /// </summary>
        /// <param name="value">저장할 변수</param>
        /// <returns></returns>
        public bool Set(T value)
        {
            // Types wider than 8 bytes, such as decimal, are refused with false.
            if( m_nTypeSize > 8 ) {
                return false;
            }

            byte[] byBuffer;

            // 부동소수점의 변환은 별도로.
            if (typeof(T).Equals(typeof(Single))) {
                // float and double keep their bit patterns; going through long would drop the
                // fraction.
                Single val = System.Convert.ToSingle(value);
                byBuffer = BitConverter.GetBytes(val);
            }
            else if (typeof(T).Equals(typeof(Double))) {
                Double val = System.Convert.ToDouble(value);
                byBuffer = BitConverter.GetBytes(val);
            }
            else {
                //setter에서는 정수만 구한다.
                long val = Convert.ToInt64(value);
                // Other types go through Int64, so on a little-endian device the value sits in the
                // low bytes and only the first m_nTypeSize are stored, e.g. int 5 keeps 05 00 00
                // 00. Values beyond the long range, like a large ulong, make Convert throw
                // OverflowException.
                byBuffer = BitConverter.GetBytes(val);
            }

            return base.SetValue( byBuffer, byBuffer.Length);
        }
        /// <summary>
        /// 보호 변수 읽어바기 (getter)
        /// </summary>
        /// <returns></returns>
        public T Get()
        {
            // Zeroed 8-byte buffer, so bytes past the stored size read as zero.
            byte[] byBuffer = new byte[8];
            base.GetValue( byBuffer, byBuffer.Length);

            // Chosen by stored size: bool 1, char and short 2, int and float 4, long and double 8.
            switch(m_nTypeSize) {
                case 1:
                    if (typeof(T).Equals(typeof(Boolean))) {
                        return ConvertBool(byBuffer);
                    }

                    // sbyte keeps its sign from the one stored byte. Other 1-byte types such as
                    // byte decode through Int16 from the zero-padded buffer and are converted back
                    // to T.
                    if (typeof(T).Equals(typeof(SByte))) {
                        return (T)Convert.ChangeType((sbyte)byBuffer[0], typeof(T));
                    }
                    return ConvertInt16(byBuffer);

                case 2:
                    return ConvertInt16(byBuffer);

                case 4:
                    if (typeof(T).Equals(typeof(Single))) {
                        return ConvertFloat(byBuffer);
                    }

                    return ConvertInt32(byBuffer);

                case 8:
                    if (typeof(T).Equals(typeof(Double))) {
                        return ConvertDouble(byBuffer);
                    }

                    return ConvertInt64(byBuffer);

                default:
                    // Any other size decodes as Int64.
                    return ConvertInt64(byBuffer);
            }
        }

        /// <summary>
        /// bool 형으로 변경
        /// </summary>
        /// <param name="acBuff">바꾸려는 데이터</param>
        /// <returns>데이터</returns>
        protected T ConvertBool(byte[] acBuff)
        {
            Boolean result = BitConverter.ToBoolean(acBuff, 0);
            return (T)Convert.ChangeType((bool)result, typeof(T));
        }
        /// <summary>
        /// short 형으로 변경
        /// </summary>
        /// <param name="acBuff"></param>
        /// <returns></returns>
        protected T ConvertInt16(byte[] acBuff)
        {
            // ushort and char read the same bytes unsigned, so values above 32767 stay positive.
            if (typeof(T).Equals(typeof(UInt16)) || typeof(T).Equals(typeof(Char))) {
                return (T)Convert.ChangeType(BitConverter.ToUInt16(acBuff, 0), typeof(T));
            }
            Int16 value = BitConverter.ToInt16(acBuff, 0);
            return (T)Convert.ChangeType((short)value, typeof(T));
        }
        /// <summary>
        /// int 형으로 변경
        /// </summary>
        /// <param name="acBuff">바꾸려는 데이터</param>
        /// <returns>변수</returns>
        protected T ConvertInt32(byte[] acBuff)
        {
            // uint reads the same bytes unsigned, so values above the int maximum stay positive.
            if (typeof(T).Equals(typeof(UInt32))) {
                return (T)Convert.ChangeType(BitConverter.ToUInt32(acBuff, 0), typeof(T));
            }
            Int32 value = BitConverter.ToInt32(acBuff, 0);
            return (T)Convert.ChangeType((int)value, typeof(T));
        }
        /// <summary>
        /// long 형으로 변경
        /// </summary>
        /// <param name="acBuff">바꾸려는 데이터</param>
        /// <returns>변수</returns>
        protected T ConvertInt64(byte[] acBuff)
        {
            Int64 value = BitConverter.ToInt64(acBuff, 0);
            return (T)Convert.ChangeType((Int64)value, typeof(T));
        }
        /// <summary>
        /// float 형으로 변경
        /// </summary>
        /// <param name="acBuff">바꾸려는 데이터</param>
        /// <returns>변수</returns>
        protected T ConvertFloat(byte[] acBuff)
        {
            Single value = BitConverter.ToSingle(acBuff, 0);
            return (T)Convert.ChangeType((Single)value, typeof(T));
        }

        /// <summary>
        /// double 형으로 변경
        /// </summary>
        /// <param name="acBuff">바꾸려는 데이터</param>
        /// <returns>변수</returns>
        protected T ConvertDouble(byte[] acBuff)
        {
            Double value = BitConverter.ToDouble(acBuff, 0);
            return (T)Convert.ChangeType((Double)value, typeof(T));
        }
    }

}
