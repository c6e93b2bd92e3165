/*
 * Popup showing user advancement: a strip of star-level status slots centred on the current level,
 * a list of missions and a reward product. OnBuild and OnRefresh both rebuild these three sections
 * from the Param in paramBuffer. RefreshMissions sets isAllComplete, and OnBuild then uses it to
 * show either the OK button or the immediate-complete button with its text and comma-formatted
 * price. An OK result raises the Reward event, and the Immediately and Help buttons raise their
 * own events through DoEvent.
 */
using System.Collections.Generic;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;


namespace Quaretra
{
    public class UserAdvancementPopup : Popup
    {
        public class Param : Popup.Param
        {
            public int starType;
            public string starTitle;
            public List<string> rangeList;

            public string missionHeader;
            public List<UserAdvancementMissionView.Param> missionParams;
            public string progressText;

            public string rewardHeader;
            public ProductView.Param productParam;

            public string btnImmediatelyText;
            public int price;
        }

        public enum EventType
        {
            Reward,
            Immediately,
            Help
        }

        [SerializeField]	private UserAdvancementStatusView[] status;
        
        /// <summary>
        /// Slot in status where the current star level sits while the strip is away from either end
        /// of the level list.
        /// </summary>
        [SerializeField]	private int statusCenterIndex = 3;

        [SerializeField]	private Text missionHeader;
        [SerializeField]	private UserAdvancementMissionView[] missions;

        [SerializeField]	private Text            rewardHeader;
        [SerializeField]	private ProductView     rewardProduct;

        [SerializeField]	private ExpandButton btnImmediately;

        /// <summary>
        /// Set by RefreshMissions; OnBuild reads it right after that call to choose between btnOk
        /// and btnImmediately.
        /// </summary>
        private bool isAllComplete = false;

        #region Overrinding Member(s)

        protected override void OnBuild()
        {
            base.OnBuild();

            var param = paramBuffer as Param;
            isAllComplete = false;

            RefreshStatus(param.starType, param.starTitle, param.rangeList);

            RefreshMissions(param.missionHeader, param.progressText, param.missionParams);

            RefreshReward(param.rewardHeader, param.productParam);

            if (isAllComplete)
            {
                btnOk.gameObject.SetActive(true);

                btnImmediately.gameObject.SetActive(false);
            }
            else
            {
                btnOk.gameObject.SetActive(false);

                btnImmediately.gameObject.SetActive(true);

                btnImmediately.Text = param.btnImmediatelyText;

                btnImmediately.Price = param.price.ToCommaSeparatedStringI(3);
            }
        }

        /// <summary>
        /// When the result is OK, raises Reward with this popup as the argument and returns false;
        /// any other result returns true.
        /// </summary>
        protected override bool OnClickOverride(GameObject go)
        {
            var result = retBuffer;

            if (result.isOk)
            {
                DoEvent(EventType.Reward, this);

                return false;
            }

            return true;
        }

        public void OnImmediately ()
        {
            DoEvent(EventType.Immediately, null);
        }

        public void OnHelp ()
        {
            DoEvent(EventType.Help, null);
        }

        /// <summary>
        /// Rebuilds the same three sections as OnBuild and recomputes isAllComplete, but leaves the
        /// button visibility that OnBuild chose unchanged.
        /// </summary>
        protected override void OnRefresh ()
        {
            var param = paramBuffer as Param;

            RefreshStatus(param.starType, param.starTitle, param.rangeList);

            RefreshMissions(param.missionHeader, param.progressText, param.missionParams);

            RefreshReward(param.rewardHeader, param.productParam);
        }
        #endregion

        #region Conditional Method(s)
        #endregion

        #region Helper(s)
        /// <summary>
        /// Picks the first level index so the current level lands in slot statusCenterIndex,
        /// clamped to both ends of the list. With 7 slots, a centre of 3 and 10 levels, _starIdx is
        /// 6. Then starType 1 starts at 0 (levels 0..6), starType 4 starts at 1 (level 4 in slot
        /// 3), and starType 8 starts at 3 (levels 3..9).
        /// </summary>
        void RefreshStatus (int starType, string starTitle, List<string> levels)
        {
            int positionIdx = 0;

            int _starIdx = levels.Count - (status.Length - this.statusCenterIndex);

            if (starType < statusCenterIndex)
            {
                positionIdx = 0;
            }
            else if (_starIdx <= starType)
            {
                positionIdx = _starIdx - statusCenterIndex;
            }
            else
            {
                positionIdx = starType - statusCenterIndex;
            }

            for (int index = 0; index < status.Length; index ++)
            {
                var v = status[index];

                // Null slots are skipped without advancing positionIdx, so they use up no level.
                if (v == null)
                {
                    continue;
                }

                var level = levels[positionIdx];

                v.Refresh (positionIdx ++, starType, starTitle, level);
            }
        }

        /// <summary>
        /// isAllComplete starts as true and is cleared by any incomplete mission. missionParams is
        /// indexed by slot, so it needs an entry for every non-null slot; if every slot is null,
        /// the popup counts as all complete.
        /// </summary>
        void RefreshMissions (string header, string progress, List<UserAdvancementMissionView.Param> missionParams)
        {
            this.missionHeader.text = header;

            isAllComplete = true;

            for (var i = 0; i < this.missions.Length; i++)
            {
                var v = this.missions[i];

                if (v == null)
                {
                    continue;
                }

                var p = missionParams[i];
                if (p.isCompleted == false)
                {
                    isAllComplete = false;
                }

                v.Refresh (progress, p);
            }
        }

        /// <summary>
        /// Sets the reward header text and passes the product data on to rewardProduct.
        /// </summary>
        void RefreshReward (string header, ProductView.Param rewardParam)
        {
            this.rewardHeader.text = header;

            this.rewardProduct.Refresh (rewardParam);
        }
        #endregion
    }
}
