using static Quaretra.Network.Client;
using Quaretra.Network.Command;
using Ext;
using System;

namespace Quaretra
{
    /// <summary>
    /// 서버로부터 시간을 가져와 서버 시간을 기준으로 시간을 다룰 수 있는 클래스.
    /// </summary>
    public static class TimeControl 
    {
        /// <summary>
        /// 네이티브 API - seq_platform_time_ms() 함수를 호출합니다.
        /// 
        /// ※ 주의: 내부에서 네이티브 함수를 호출합니다. 자주 호출할 경우 네이티브 처리를 위한 CALL이 증가하여 성능에 악영향을 주므로
        ///          CurrentLocalTimeMs 와 같은 캐시를 사용하도록 권고하고 있습니다.
        /// </summary>
        public static long NativeMonotonicTimeMs
        {
            get { return (long)SEQ.seq.seq_platform_time_ms(); }
        }

        /// <summary>
        /// 개폐 상태
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 개폐 대기
        /// </summary>
        public static void Open(Action<NetworkHandler> callback)
        {
            Close();

            IsOpened = true;

            Refresh(callback, true);
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;

                IsSynced = false;
            }
        }

        /// <summary>
        /// 서버 시간의 TimeMs
        /// </summary>
        public static long ServerRealTimeMs { get; private set; }

        /// <summary>
        /// 서버 시간의 DateTime
        /// </summary>
        public static DateTime ServerRealTime { get; private set; }

        /// <summary>
        /// 갱신 시점의 TimeMs
        /// </summary>
        public static long BaseCpuTimeMs { get; private set; }

        /// <summary>
        /// 갱신 시점의 DateTime
        /// </summary>
        public static DateTime BaseCpuTime { get; private set; }

        /// <summary>
        /// 서버 시간으로부터 구한 시스템 시간과의 시간차.
        /// </summary>
        public static TimeSpan SystemTimeTerm { get; private set; }

        /// <summary>
        /// 시간을 서버로부터 갱신 받았는지 여부.
        /// </summary>
        public static bool IsSynced { get; private set; }

        private static ulong Frame = 0;
        /// <summary>
        /// run 순환
        /// </summary>
        public static void Update()
        {
            ++Frame;
        }

        /// <summary>
        /// GetCurrentLocalTimeMs/GetCurrentTimeMs 을 호출할 때에 갱신하기 위한 처리.
        /// </summary>
        private static void UpdateCurrentTimes()
        {
            // The native clock is read at most once per Frame. Repeated reads within one Update()
            // return the same value.
            if (CurrentLocalTimePerFrame_ != Frame)
            {
                CurrentLocalTimePerFrame_ = Frame;
                // Milliseconds since the last sync on the monotonic clock, so device clock changes
                // do not affect it.
                CurrentLocalTimeMs_ = NativeMonotonicTimeMs - BaseCpuTimeMs;
                // Example: server 1,000,000 ms plus 2,500 ms elapsed gives 1,002,500 ms.
                CurrentTimeMs_ = ServerRealTimeMs + CurrentLocalTimeMs_;
                CurrentTime_ = CurrentTimeMs_.MsToDateTime();
            }
        }

        /// <summary>
        /// 시간 조회 캐시 프레임
        /// </summary>
        private static ulong CurrentLocalTimePerFrame_ = 0;
        /// <summary>
        /// 갱신 시점으로부터의 TimeMs 캐시
        /// </summary>
        private static long CurrentLocalTimeMs_ = 0;
        /// <summary>
        /// 서버 시간 TimeMs 캐시
        /// </summary>
        private static long CurrentTimeMs_ = 0;
        /// <summary>
        /// 서버 시간 DateTime 캐시
        /// </summary>
        private static DateTime CurrentTime_ = new DateTime();


        /// <summary>
        /// 서버 시간으로부터 경과 시간(TimeMs) 조회.
        /// </summary>
        public static long CurrentLocalTimeMs
        {
            get
            {
                if (false == IsSynced)
                {
                    // -1 marks "not synced", so check for it before using the value as a time.
                    return -1;
                }
                UpdateCurrentTimes();
                return CurrentLocalTimeMs_;
            }
        }

        /// <summary>
        /// 서버 시간
        /// </summary>
        public static long CurrentTimeMs
        {
            get
            {
                if (false == IsSynced)
                {
                    return -1;
                }
                UpdateCurrentTimes();
                return CurrentTimeMs_;
            }
        }

        /// <summary>
        /// 서버 시간
        /// </summary>
        public static DateTime CurrentTime
        {
            get
            {
                if (false == IsSynced)
                {
                    return new DateTime();
                }
                UpdateCurrentTimes();
                return CurrentTime_;
            }
        }

        /// <summary>
        /// 서버 시간 - 날짜
        /// </summary>
        public static long CurrentDay
        {
            get
            {
                if (false == IsSynced)
                {
                    return 0;
                }
                // Whole days since 0001-01-01, read from the DateTime ticks.
                return (long)new TimeSpan(CurrentTime.Ticks).TotalDays;
            }
        }

        /// <summary>
        /// 서버 시간 - 월중일
        /// </summary>
        public static int CurrentDayOfMonth
        {
            get
            {
                if (false == IsSynced)
                {
                    return 0;
                }
                return CurrentTime.Day;
            }
        }

        /// <summary>
        /// 서버 시간 - 주중일
        /// </summary>
        public static DayOfWeek CurrentDayOfWeek
        {
            get
            {
                if (false == IsSynced)
                {
                    return DayOfWeek.Sunday;
                }
                return CurrentTime.DayOfWeek;
            }
        }

        /// <summary>
        /// 갱신 시점으로부터의 TimeMs.
        /// ※ 정밀도가 필요한 경우는 CurrentLocalTimeMs 를 사용
        /// </summary>
        public static long RealLocalTimeMs
        {
            get
            {
                if (false == IsSynced)
                {
                    return -1;
                }
                // The uncached version reads the native clock on every call.
                return NativeMonotonicTimeMs - BaseCpuTimeMs;
            }
        }

        /// <summary>
        /// 서버 시간
        /// ※ 정밀도가 필요한 경우는 CurrentLocalTimeMs 를 사용.
        /// </summary>
        public static long RealTimeMs
        {
            get
            {
                if (false == IsSynced)
                {
                    return -1;
                }
                return ServerRealTimeMs + RealLocalTimeMs;
            }
        }

        /// <summary>
        /// 서버 시간
        /// ※ 정밀도가 필요한 경우는 CurrentLocalTimeMs 를 사용.
        /// </summary>
        public static DateTime RealTime
        {
            get
            {
                if (false == IsSynced)
                {
                    return new DateTime();
                }
                return RealTimeMs.MsToDateTime();
            }
        }

        /// <summary>
        /// 서버 시간 - 날짜
        /// ※ 정밀도가 필요한 경우는 CurrentLocalTimeMs 를 사용.
        /// </summary>
        public static long RealDay
        {
            get
            {
                if (false == IsSynced)
                {
                    return 0;
                }
                return (long)new TimeSpan(RealTime.Ticks).TotalDays;
            }
        }

        /// <summary>
        /// 서버 시간 - 월중일
        /// ※ 정밀도가 필요한 경우는 CurrentLocalTimeMs 를 사용.
        /// </summary>
        public static int RealDayOfMonth
        {
            get
            {
                if (false == IsSynced)
                {
                    return 0;
                }
                return RealTime.Day;
            }
        }

        /// <summary>
        /// 서버 시간 - 주중일
        /// ※ 정밀도가 필요한 경우는 CurrentLocalTimeMs 를 사용.
        /// </summary>
        public static DayOfWeek RealDayOfWeek
        {
            get
            {
                if (false == IsSynced)
                {
                    return DayOfWeek.Sunday;
                }
                return RealTime.DayOfWeek;
            }
        }

        /// <summary>
        /// 서버 시간 - 시스템 시간과의 시간차를 사용
        /// </summary>
        public static DateTime RealTimeBySystem
        {
            get
            {
                if (false == IsSynced)
                {
                    return new DateTime();
                }
                // Uses the wall-clock offset taken at sync time, so a later device clock change
                // shifts this value but not RealTime.
                return DateTime.UtcNow + SystemTimeTerm;
            }
        }
        

        // ================================================================
        // 통신판

        /// <summary>
        /// 갱신 최상위 캐시
        /// </summary>
        public static int RefreshGeneration { get; private set; }

        /// <summary>
        /// 서버 시간 동기화
        /// </summary>
        /// <param name="callback">완료 후 호출할 콜백</param>
        public static void Refresh(Action<NetworkHandler> callback, bool isNetworkTest = false)
        {
            // Only the latest request may apply its result. An older reply is dropped, and its
            // callback is not invoked.
            var generation = ++RefreshGeneration;
            
            // The time stays unsynced from the request until a successful reply. A failed reply
            // leaves it unsynced but still calls the callback.
            IsSynced = false;
            
            PlatformCommand.getTimestamp((handle, timestamp) =>
            {
                if (generation == RefreshGeneration)
                {
                    if (true == handle.isSucceed)
                    {
                        ServerRealTimeMs = timestamp;
                        ServerRealTime = ServerRealTimeMs.MsToDateTime();

                        // The monotonic base is taken when the reply arrives, so the round-trip
                        // delay is not counted.
                        BaseCpuTimeMs = NativeMonotonicTimeMs;
                        BaseCpuTime = BaseCpuTimeMs.MsToDateTime();

                        SystemTimeTerm = ServerRealTime - DateTime.UtcNow;

                        IsSynced = true;
                    }

                    if (null != callback)
                    {
                        callback(handle);
                    }
                }
            }, isNetworkTest).setTimer(15).setExternalOption(true == isNetworkTest ? 1 : 0);
        }
    }
}
