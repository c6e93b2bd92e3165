/*
 * Combines new-item marks for the room: IsNewMark is true when either the card book or
 * achievements reports one, and CheckNewMark asks both to recheck. ChatRefreshTime holds a chat
 * refresh interval.
 */
using Quaretra.Network.Command;

namespace Quaretra {
  public static class MyRoomControl {
    // ========================================
    // Open/Initialize
    public static bool IsOpened { get; private set; }
    public static bool IsNewMark {
            get {
            if (CardBookControl.IsNewMark) {
                return true;
            }
            if (AchievementControl.IsNewMark) {
                return true;
            }
            return false;
        }
    }
    public static void CheckNewMark()
    {
        CardBookControl.CheckNewMark();
        AchievementControl.CheckNewMark();
    }
    public static float ChatRefreshTime = 1.5f;
  }
}
