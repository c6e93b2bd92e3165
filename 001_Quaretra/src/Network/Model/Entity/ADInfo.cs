namespace Quaretra.Network.Model.Entity
{
    /// <summary>
    /// Ad cooldown state; dateTime is the UTC timestamp when the cooldown started.
    /// </summary>
    public class ADInfo
    {
        public short code; //AD타입
        public bool isEnable;
        public long dateTime { //쿨타임 시작 타임스탬프 UTC
            get;
            set;
        }
        /// <summary>
        /// Cooldown length, given in hours.
        /// </summary>
        public int coolTimeHour { //쿨타임 시간
            get;
            set;
        }
    }
}
