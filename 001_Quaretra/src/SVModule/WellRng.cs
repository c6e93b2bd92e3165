/*
 * Produces 32-bit pseudo-random numbers from a shared static 16-word state with a WELL512-style
 * update. WELLINIT only picks a random starting position in the table and leaves the state words
 * unchanged, while every WELLRNG512 call rewrites two state words and moves the position.
 */
using System;


namespace SVModule
{
    public class WellRng
    {
        private const int WELLRNG512_TB_NUM = 16;

        public WellRng()
        {
        }

        //초기 상태 벡터. 
        // value is hardcoded
        private static uint _index = 0;

        private static uint[] _state = new uint[]
            {
            414664567u, 2282248934u, 4279200368u, 1711684554u, 2405801727u,
            4167216745u, 1634467795u, 376229701u, 3608007406u, 1308918612u,
            956543938u, 2808555105u, 1231636301u, 1047427035u, 2932959818u,
            3654703836u
            };

        /// <summary>
        /// 난수 상태 초기화함수
        /// </summary>
        public static void WELLINIT() 
        {
            System.Random r = new System.Random();
            // The upper bound of Next is exclusive, so the position lands in 0 to 15.
            _index = ((uint)r.Next(0, WELLRNG512_TB_NUM));
        }

        /// <summary>
        /// 난수 생성
        /// </summary>
        /// <returns>int형 random값</returns>
        public static UInt32 WELLRNG512() {
	        UInt32 a, b, c, d;
	        a = _state[_index];
	        c = _state[(_index+13) & 15];
	        b = a ^ c ^ (a << WELLRNG512_TB_NUM) ^ (c << 15);
	        c = _state[(_index + 9) & 15];
	        c ^= (c >> 11);
	        a = _state[_index] = b ^ c;
	        d = a ^ ((a << 5) & 0xDA442D20U);
	        // Adding 15 and masking with 15 steps the position back by one, so 0 becomes 15.
	        _index = (_index + 15) & 15;
	        a = _state[_index];
	        _state[_index] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
	        return _state[_index];
        }
    }

}
