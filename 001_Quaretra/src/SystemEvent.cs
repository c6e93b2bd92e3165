/*
 * Event codes raised by the app itself start at 1001 and are spaced ten apart.
 */
namespace Quaretra {
    public enum SystemEvent {
        /*
        * 자체 발생 이벤트
        */
        Layout = 1001,
        Back = 1011,
        AppSuspend = 1021,
        AppResume = 1031,
    }
}
