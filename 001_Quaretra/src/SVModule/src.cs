/*
 * Declares a fixed-layout struct marshaled for interop with native code, with its buffer length
 * kept in a constant.
 */
using System.Runtime.InteropServices;



namespace SVModule
{
    internal static class Constants
    {
        public const int STRG_NUM = 5;
        public const int STRG_BUF_LEN = 8;
    }


    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DATA_STRG
    {
        /// <summary>
        /// acStorage is marshaled inline as exactly 8 bytes, so with the 1-byte bActive and the
        /// 95-byte tail the native struct is 104 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Constants.STRG_BUF_LEN)]
        public byte[] acStorage;
        [MarshalAs(UnmanagedType.U1)]
        public bool bActive;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 95)]
        public byte[] acGarbage;
    }
}
