using System;
using SVModule;

namespace SvWrap {
    /// <summary>
    /// 보호변수 클래스
    /// </summary>
    /// <typeparam name="T">보호변수에 저장할 타입 (IConvertible를 상속받은 모든 타입)</typeparam>
    public class SecureValue<T> where T : IConvertible {
        SVModule.CSecureVar<T> m_handle;

        //매번 보호변수를 생성할 때 new연산자로 변수를 생성하고 변수명을 붙이지 않아도되게 한다.
        public SecureValue(Type type) {
            // Zero is converted to the given type and then cast to T; a type other than T makes
            // the cast throw.
            m_handle = new CSecureVar<T>((T)Convert.ChangeType(0, type));
        }

        public T get() {
            return m_handle.Get();
        }

        public bool set(T value) {
            return m_handle.Set(value);
        }
    }
}
