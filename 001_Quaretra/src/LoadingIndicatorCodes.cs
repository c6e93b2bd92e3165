/*
 * Defines 228 fixed integer codes as public constants in a static class that holds no other state
 * and no methods. The values fall into five ranges: 1 to 108, 1001 to 1045, 2001 to 2062, 5001 to
 * 5012, and the single value 10000. Each range has no gaps inside it, and no two constants share a
 * value. Each name carries its own value, zero-padded to four digits (five for 10000), so the name
 * alone tells a reader the number. Because the members are const, C# compiles their values into
 * every place that uses them, so code in another assembly picks up a changed value only once it is
 * rebuilt.
 */
namespace Quaretra
{
    /**
     * @brief Loading indicator codes
     */
    public static class LoadingIndicatorCodes
    {
        /// <summary>
        /// First range, 1 through 108 in steps of one. No constant here or below has the value 0,
        /// so an int left at its default of 0 matches none of these codes.
        /// </summary>
        public const int LOADING_0001 = 1;

        public const int LOADING_0002 = 2;

        public const int LOADING_0003 = 3;

        public const int LOADING_0004 = 4;

        public const int LOADING_0005 = 5;

        public const int LOADING_0006 = 6;

        public const int LOADING_0007 = 7;

        public const int LOADING_0008 = 8;

        public const int LOADING_0009 = 9;

        public const int LOADING_0010 = 10;

        public const int LOADING_0011 = 11;

        public const int LOADING_0012 = 12;

        public const int LOADING_0013 = 13;

        public const int LOADING_0014 = 14;

        public const int LOADING_0015 = 15;

        public const int LOADING_0016 = 16;

        public const int LOADING_0017 = 17;

        public const int LOADING_0018 = 18;

        public const int LOADING_0019 = 19;

        public const int LOADING_0020 = 20;

        public const int LOADING_0021 = 21;

        public const int LOADING_0022 = 22;

        public const int LOADING_0023 = 23;

        public const int LOADING_0024 = 24;

        public const int LOADING_0025 = 25;

        public const int LOADING_0026 = 26;

        public const int LOADING_0027 = 27;

        public const int LOADING_0028 = 28;

        public const int LOADING_0029 = 29;

        public const int LOADING_0030 = 30;

        public const int LOADING_0031 = 31;

        public const int LOADING_0032 = 32;

        public const int LOADING_0033 = 33;

        public const int LOADING_0034 = 34;

        public const int LOADING_0035 = 35;

        public const int LOADING_0036 = 36;

        public const int LOADING_0037 = 37;

        public const int LOADING_0038 = 38;

        public const int LOADING_0039 = 39;

        public const int LOADING_0040 = 40;

        public const int LOADING_0041 = 41;

        public const int LOADING_0042 = 42;

        public const int LOADING_0043 = 43;

        public const int LOADING_0044 = 44;

        public const int LOADING_0045 = 45;

        public const int LOADING_0046 = 46;

        public const int LOADING_0047 = 47;

        public const int LOADING_0048 = 48;

        public const int LOADING_0049 = 49;

        public const int LOADING_0050 = 50;

        public const int LOADING_0051 = 51;

        public const int LOADING_0052 = 52;

        public const int LOADING_0053 = 53;

        public const int LOADING_0054 = 54;

        public const int LOADING_0055 = 55;

        public const int LOADING_0056 = 56;

        public const int LOADING_0057 = 57;

        public const int LOADING_0058 = 58;

        public const int LOADING_0059 = 59;

        public const int LOADING_0060 = 60;

        public const int LOADING_0061 = 61;

        public const int LOADING_0062 = 62;

        public const int LOADING_0063 = 63;

        public const int LOADING_0064 = 64;

        public const int LOADING_0065 = 65;

        public const int LOADING_0066 = 66;

        public const int LOADING_0067 = 67;

        public const int LOADING_0068 = 68;

        public const int LOADING_0069 = 69;

        public const int LOADING_0070 = 70;

        public const int LOADING_0071 = 71;

        public const int LOADING_0072 = 72;

        public const int LOADING_0073 = 73;

        public const int LOADING_0074 = 74;

        public const int LOADING_0075 = 75;

        public const int LOADING_0076 = 76;

        public const int LOADING_0077 = 77;

        public const int LOADING_0078 = 78;

        public const int LOADING_0079 = 79;

        public const int LOADING_0080 = 80;

        public const int LOADING_0081 = 81;

        public const int LOADING_0082 = 82;

        public const int LOADING_0083 = 83;

        public const int LOADING_0084 = 84;

        public const int LOADING_0085 = 85;

        public const int LOADING_0086 = 86;

        public const int LOADING_0087 = 87;

        public const int LOADING_0088 = 88;

        public const int LOADING_0089 = 89;

        public const int LOADING_0090 = 90;

        public const int LOADING_0091 = 91;

        public const int LOADING_0092 = 92;

        public const int LOADING_0093 = 93;

        public const int LOADING_0094 = 94;

        public const int LOADING_0095 = 95;

        public const int LOADING_0096 = 96;

        public const int LOADING_0097 = 97;

        public const int LOADING_0098 = 98;

        public const int LOADING_0099 = 99;

        public const int LOADING_0100 = 100;

        public const int LOADING_0101 = 101;

        public const int LOADING_0102 = 102;

        public const int LOADING_0103 = 103;

        public const int LOADING_0104 = 104;

        public const int LOADING_0105 = 105;

        public const int LOADING_0106 = 106;

        public const int LOADING_0107 = 107;

        /// <summary>
        /// Last value of the first range, and numbers 109 through 1000 have no constant. A code
        /// added directly after this one as 109 would extend the run and keep the name suffix equal
        /// to the value, for example LOADING_0109 = 109.
        /// </summary>
        public const int LOADING_0108 = 108;

        /// <summary>
        /// Second range starts at 1001 rather than continuing from 108, and it runs without gaps to
        /// 1045, 45 codes in all. For every code here, integer division by 1000 gives 1; it gives 0
        /// for every code in the first range.
        /// </summary>
        public const int LOADING_1001 = 1001;

        public const int LOADING_1002 = 1002;

        public const int LOADING_1003 = 1003;

        public const int LOADING_1004 = 1004;

        public const int LOADING_1005 = 1005;

        public const int LOADING_1006 = 1006;

        public const int LOADING_1007 = 1007;

        public const int LOADING_1008 = 1008;

        public const int LOADING_1009 = 1009;

        public const int LOADING_1010 = 1010;

        public const int LOADING_1011 = 1011;

        public const int LOADING_1012 = 1012;

        public const int LOADING_1013 = 1013;

        public const int LOADING_1014 = 1014;

        public const int LOADING_1015 = 1015;

        public const int LOADING_1016 = 1016;

        public const int LOADING_1017 = 1017;

        public const int LOADING_1018 = 1018;

        public const int LOADING_1019 = 1019;

        public const int LOADING_1020 = 1020;

        public const int LOADING_1021 = 1021;

        public const int LOADING_1022 = 1022;

        public const int LOADING_1023 = 1023;

        public const int LOADING_1024 = 1024;

        public const int LOADING_1025 = 1025;

        public const int LOADING_1026 = 1026;

        public const int LOADING_1027 = 1027;

        public const int LOADING_1028 = 1028;

        public const int LOADING_1029 = 1029;

        public const int LOADING_1030 = 1030;

        public const int LOADING_1031 = 1031;

        public const int LOADING_1032 = 1032;

        public const int LOADING_1033 = 1033;

        public const int LOADING_1034 = 1034;

        public const int LOADING_1035 = 1035;

        public const int LOADING_1036 = 1036;

        public const int LOADING_1037 = 1037;

        public const int LOADING_1038 = 1038;

        public const int LOADING_1039 = 1039;

        public const int LOADING_1040 = 1040;

        public const int LOADING_1041 = 1041;

        public const int LOADING_1042 = 1042;

        public const int LOADING_1043 = 1043;

        public const int LOADING_1044 = 1044;

        /// <summary>
        /// End of the second range; 1046 through 2000 are unused.
        /// </summary>
        public const int LOADING_1045 = 1045;

        /// <summary>
        /// Third range, 2001 through 2062, 62 codes; integer division by 1000 gives 2 for each of
        /// them.
        /// </summary>
        public const int LOADING_2001 = 2001;

        public const int LOADING_2002 = 2002;

        public const int LOADING_2003 = 2003;

        public const int LOADING_2004 = 2004;

        public const int LOADING_2005 = 2005;

        public const int LOADING_2006 = 2006;

        public const int LOADING_2007 = 2007;

        public const int LOADING_2008 = 2008;

        public const int LOADING_2009 = 2009;

        public const int LOADING_2010 = 2010;

        public const int LOADING_2011 = 2011;

        public const int LOADING_2012 = 2012;

        public const int LOADING_2013 = 2013;

        public const int LOADING_2014 = 2014;

        public const int LOADING_2015 = 2015;

        public const int LOADING_2016 = 2016;

        public const int LOADING_2017 = 2017;

        public const int LOADING_2018 = 2018;

        public const int LOADING_2019 = 2019;

        public const int LOADING_2020 = 2020;

        public const int LOADING_2021 = 2021;

        public const int LOADING_2022 = 2022;

        public const int LOADING_2023 = 2023;

        public const int LOADING_2024 = 2024;

        public const int LOADING_2025 = 2025;

        public const int LOADING_2026 = 2026;

        public const int LOADING_2027 = 2027;

        public const int LOADING_2028 = 2028;

        public const int LOADING_2029 = 2029;

        public const int LOADING_2030 = 2030;

        public const int LOADING_2031 = 2031;

        public const int LOADING_2032 = 2032;

        public const int LOADING_2033 = 2033;

        public const int LOADING_2034 = 2034;

        public const int LOADING_2035 = 2035;

        public const int LOADING_2036 = 2036;

        public const int LOADING_2037 = 2037;

        public const int LOADING_2038 = 2038;

        public const int LOADING_2039 = 2039;

        public const int LOADING_2040 = 2040;

        public const int LOADING_2041 = 2041;

        public const int LOADING_2042 = 2042;

        public const int LOADING_2043 = 2043;

        public const int LOADING_2044 = 2044;

        public const int LOADING_2045 = 2045;

        public const int LOADING_2046 = 2046;

        public const int LOADING_2047 = 2047;

        public const int LOADING_2048 = 2048;

        public const int LOADING_2049 = 2049;

        public const int LOADING_2050 = 2050;

        public const int LOADING_2051 = 2051;

        public const int LOADING_2052 = 2052;

        public const int LOADING_2053 = 2053;

        public const int LOADING_2054 = 2054;

        public const int LOADING_2055 = 2055;

        public const int LOADING_2056 = 2056;

        public const int LOADING_2057 = 2057;

        public const int LOADING_2058 = 2058;

        public const int LOADING_2059 = 2059;

        public const int LOADING_2060 = 2060;

        public const int LOADING_2061 = 2061;

        /// <summary>
        /// End of the third range. Nothing is defined from 2063 up to 5000, so no code has 3 or 4
        /// as its thousands digit.
        /// </summary>
        public const int LOADING_2062 = 2062;

        /// <summary>
        /// Fourth range, 5001 through 5012, the shortest of the four runs with 12 codes; integer
        /// division by 1000 gives 5 for each.
        /// </summary>
        public const int LOADING_5001 = 5001;

        public const int LOADING_5002 = 5002;

        public const int LOADING_5003 = 5003;

        public const int LOADING_5004 = 5004;

        public const int LOADING_5005 = 5005;

        public const int LOADING_5006 = 5006;

        public const int LOADING_5007 = 5007;

        public const int LOADING_5008 = 5008;

        public const int LOADING_5009 = 5009;

        public const int LOADING_5010 = 5010;

        public const int LOADING_5011 = 5011;

        /// <summary>
        /// Largest value below 10000; 5013 through 9999 are unused.
        /// </summary>
        public const int LOADING_5012 = 5012;

        /// <summary>
        /// Only constant outside the four ranges and the only name with five digits. It is also the
        /// largest value in the class, so among these constants a test such as code &gt;= 10000
        /// matches this one alone, and code / 1000 gives 10 for it.
        /// </summary>
        public const int LOADING_10000 = 10000;
    }
}
