/*
 * Tracks progress on one mission of a user level. It is built from a JSON token plus the level's
 * data, which supplies the mission definition, target value and description by Index. Progress is
 * clamped at the target, which marks it completed. A flag recording whether the completion
 * animation has played is stored per index in PlayerPrefs.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Quaretra {
  public class Advancement {

    public Advancement(JToken token, UserLevelDataWrapper.Data data) {
      short index = token["num"].Value<short>();
      long value = token["count"].Value<long>();
      bool isCompleted = token["isComplete"].Value<bool>();

      this.data = data;
      Index = index;
      Value = value;
      IsCompleted = isCompleted;
    }

    public short Index { get; private set; }

    public MissionDataWrapper.Data MissionData {
      get {
        return data.GetMissionData(Index);
      }
    }

    public long Value { get; private set; }

    public long ValueMax {
      get {
        return data.GetMissionValue(Index);
      }
    }

    public string Description {
      get {
        return data.GetMissionDescription(Index);
      }
    }

    public bool IsCompleted { get; private set; }

    public bool IsAnimation {
      get {
        // Stored as the string form of a bool under a key formatted with Index, defaulting to
        // false; the key depends only on Index, so equal indexes share one flag.
        return bool.Parse(PlayerPrefs.GetString(string.Format("fawfwafwef{0}", Index), bool.FalseString));
      }
      set {
        PlayerPrefs.SetString(string.Format("fawfwafwef{0}", Index), value.ToString());
      }
    }

    /// <summary>
    /// Non-positive amounts and completed missions are ignored, so progress can only rise until
    /// completion.
    /// </summary>
    public void IncreaseValue(int value) {
      if(value <= 0) {
        return;
      }

      if(IsCompleted) {
        return;
      }

      Value += value;

      // Example: Value 4, ValueMax 5 and +3 gives 7, which is clamped to 5 and marks the mission
      // completed.
      if(Value >= ValueMax) {
        Value = ValueMax;
        IsCompleted = true;
      }
    }

    UserLevelDataWrapper.Data data;
  }
}
