/*
 * Wraps one achievement record from the server: it reads the code, progress value and flags from a
 * JSON token and looks up the static definition through AchievementDataWrapper. Progress is
 * compared with that definition's target value. The metadata getters return MinValue or an empty
 * string when the code has no definition. IncreaseValue advances progress and queues a local
 * notice at the moment the target is first reached.
 */
using Newtonsoft.Json.Linq;

namespace Quaretra {
  public class Achievement {

    public Achievement(JToken token) {
      SetAchievement(token);
    }

    /// <summary>
    /// Null when AchievementDataWrapper.GetData has no entry for the code, which is what the
    /// sentinel fallbacks below guard against.
    /// </summary>
    public AchievementDataWrapper.Data Data { get; private set; }
    public long Code {
      get {
        return Data != null ? Data.Code : long.MinValue;
      }
    }
    public int Index {
      get {
        return Data != null ? Data.Index : int.MinValue;
      }
    }

    public string Name {
      get {
        return Data != null ? Data.Name : string.Empty;
      }
    }

    public string Description {
      get {
        return Data != null ? Data.Description : string.Empty;
      }
    }

    public short Type {
      get {
        return Data != null ? Data.Type : short.MinValue;
      }
    }

    public MissionDataWrapper.Data MissionData {
      get {
        return Data.MissionData;
      }
    }

    public long ValueMax {
      get {
        return Data.Value;
      }
    }

    public long Value { get; private set; }

    /// <summary>
    /// True once progress reaches the target, e.g. Value 10 with ValueMax 10.
    /// </summary>
    public bool IsReceive {
      get {
        return Value >= ValueMax;
      }
    }

    public bool IsLast { get; private set; }

    public bool IsCompleted { get; private set; }

    /// <summary>
    /// Reached achievements get 0 and the rest get 1, so an ascending sort lists reached ones
    /// first.
    /// </summary>
    public int Priority {
      get {
        return IsReceive ? 0 : 1;
      }
    }

    /// <summary>
    /// The notice text uses the name of the achievement passed in, not this instance's own name.
    /// </summary>
    public void IncreaseValue(int value, Achievement achievement) {
      if(value <= 0) {
        return;
      }

      // The last achievement in its chain stops growing once reached: its value is pinned at the
      // target.
      if(IsLast && IsReceive) {
        Value = ValueMax;
        return;
      }

      // Fires only on the increment that crosses the target: Value 8, ValueMax 10 and value 3
      // gives 11 and a notice; a later call from 11 gives none.
      if(Value < ValueMax && Value + value >= ValueMax) {
        LocalNoticeControl.AddLocalNotice(LocalNoticeControl.TitleType.Achievement, achievement.Name);
      }

      Value += value;
    }

    /// <summary>
    /// Overwrites all progress state; the token must carry all four keys.
    /// </summary>
    public void SetAchievement(JToken token) {
      long code = token["achievementCode"].Value<long>();
      long value = token["value"].Value<long>();
      bool isLast = token["isLast"].Value<bool>();
      bool isComplete = token["isComplete"].Value<bool>();

      Data = AchievementDataWrapper.GetData(code);
      Value = value;
      IsLast = isLast;
      IsCompleted = isComplete;
    }
  }
}
