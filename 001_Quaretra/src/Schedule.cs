/*
 * Combines a server progress entry, parsed from JSON, with its ScheduleDataWrapper definition
 * looked up by code. The read-only properties forward to that definition, returning MinValue,
 * empty or null when the code is unknown. Progress is advanced by IncreaseValue until it reaches
 * ValueMax. Priority ranks entries by status for display order.
 */
using Ext;
using Ext.String;
using Ext.Unity3D.Cdn;
using Newtonsoft.Json.Linq;

namespace Quaretra
{
    public class Schedule
    {
        public Schedule(JToken token)
        {
            // The token must contain code, progressId, status and progress.
            short code = (short)token["code"];
            long progressId = (long)token["progressId"];
            int status = (int)token["status"];
            int value = (int)token["progress"];
            
            // This is null when the code has no definition.
            this.Data = ScheduleDataWrapper.GetData(code);
            this.ObjectId = progressId;
            this.Status = (ScheduleStatus)status;
            this.Value = value;
        }

        public ScheduleDataWrapper.Data Data { get; private set; }
        /// <summary>
        /// These fallbacks are MinValue sentinels, not real values, so check Data before relying on
        /// them.
        /// </summary>
        public int Index { get { return null != Data ? Data.Index : int.MinValue; } }
        public string Name { get { return null != Data ? Data.Name : string.Empty; } }
        public string Description { get { return null != Data ? Data.Description : string.Empty; } }
        public short Type { get { return null != Data ? Data.Type : short.MinValue; } }
        public short ValueMax { get { return null != Data ? Data.Value : short.MinValue; } }
        public int Exp { get { return null != Data ? Data.Exp : int.MinValue; } }
        public short IconType { get { return null != Data ? Data.IconType : short.MinValue; } }
        public System.Uri Uri { get { return null != Data ? Data.Uri : null; } }
        public MissionDataWrapper.Data MissionData { get { return null != Data ? Data.MissionData : null; } }
        public WWWFile.DownloadPath IconPackage { get {
                                                  ExtraResourceDataWrapper.Data extraData = ExtraResourceDataWrapper.GetData(Data.IconType);

                                                  return extraData.DownloadPath;

                                             } }

        public long ObjectId { get; private set; }
        public int Value { get; private set; }
        public ScheduleStatus Status { get; set; }
        
        /// <summary>
        /// A lower number means higher priority. Any status not listed here also gets 0, the same
        /// as BEFORE_REWARD.
        /// </summary>
        public int Priority
        {
            get 
            {
                int priority = 0;
                switch (Status) // 보상 수령 가능 > 진행 중 > 광고 제공 필요 > 결제 필요
                {
                    case ScheduleStatus.BEFORE_REWARD: priority = 0; break;
                    case ScheduleStatus.PROGRESS: priority = 1; break;
                    case ScheduleStatus.BEFORE_AD: priority = 2; break;
                    case ScheduleStatus.BEFORE_PAYMENT: priority = 3; break;
                }
                return priority;
            }
        }


        /// <summary>
        /// Ignores non-positive amounts and any status other than PROGRESS. On reaching ValueMax it
        /// clamps the value, switches to BEFORE_REWARD and posts a notice named after the given
        /// schedule. For example, 8 plus 5 against a maximum of 10 ends at 10. Further calls then
        /// return early, so the notice fires once.
        /// </summary>
        public void IncreaseValue(int value, Schedule schedule)
        {
            if (0 >= value)
            {
                return;
            }
            if (ScheduleStatus.PROGRESS != Status)
            {
                return;
            }

            this.Value += value;

            if(this.Value >= this.ValueMax)
            {
                this.Value = this.ValueMax;
                this.Status = ScheduleStatus.BEFORE_REWARD;
                LocalNoticeControl.AddLocalNotice(LocalNoticeControl.TitleType.Mission, schedule.Name);
            }
        }
    }
}
