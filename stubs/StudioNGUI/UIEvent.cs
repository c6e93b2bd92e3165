// Stand-in for the studio's NGUI layer system events (no Unity here): the event ids a scene binds on its NGUIView for
// back, suspend and resume. They are negative so that they never meet a view's own events (0 and up).
namespace com.quaretra.project.ngui
{
    public enum UIEvent
    {
        Back = -1,
        AppSuspend = -2,
        AppResume = -3
    }
}
