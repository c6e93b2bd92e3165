/*
 * Turns a platform channel into the label string used as a cohort variable.
 */
using UnityEngine;

namespace Quaretra
{
    public static partial class Util
    {
        public static string ToCohortVariable(this PlatformChannel channel)
        {
            switch (channel)
            {
            case PlatformChannel.FACEBOOK:
                return "Facebook";
            case PlatformChannel.GOOGLE:
                return "Google+";
            case PlatformChannel.GUEST:
                return "Guest";
            case PlatformChannel.NONE:
                return "None";
            // Any channel without its own case, including values outside the enum, gives
            // "UNDEFINED".
            default:
                return "UNDEFINED";
            }
        }
    }
}
