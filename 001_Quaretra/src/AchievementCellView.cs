/*
 * Fills one recycled scroller cell for an achievement from a Param: an icon picked by type, the
 * name and description, a progress gauge with a current/max label, the reward product and the
 * state of the receive button. The caller builds a Param for each row and passes a callback that
 * gets this cell's GameObject when the receive button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.String;

namespace Quaretra
{
    /// <summary>
    /// 업적셀 뷰
    /// - 파라미터 변수 네이밍은 json의 필터 이름과 같게 함
    /// </summary>
    public class AchievementCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
    {
        [SerializeField] private Image icon;
        [SerializeField] private Ext.Unity3D.UI.SpritesComponent iconSprites;
        [SerializeField] private Text name;
        [SerializeField] private FlowTitle description;
        [SerializeField] private Image gaugeBar;
        [SerializeField] private Text number;
        [SerializeField] private ProductView rewardProduct;
        [SerializeField] private ExpandButton btnReceive;
        [SerializeField] private Animation receiveAnim;
        [SerializeField] private Animation completeAnim;

        private bool isInstantiate;

        public class Param
        {
            public short type;
            public string name;
            public string description;
            public long value;
            public long valueMax;
            public ProductView.Param productParam;
            public string btnReceiveString;
            public bool isReceive;
            public bool isCompleted;
        }

        public void SetData(Param param, System.Action<GameObject> callback)
        {
            icon.sprite = iconSprites.GetSprite(param.type);
            name.text = param.name;
            description.SetText(param.description);
            {
                var current = param.value.ToCommaSeparatedStringL(3);
                var max = param.valueMax.ToCommaSeparatedStringL(3);
                // Float division gives the gauge ratio: value 250 with valueMax 1000 fills 0.25. A
                // valueMax of 0 does not throw; the result is Infinity or NaN.
                gaugeBar.fillAmount = (float)param.value / (float)param.valueMax;
                number.text = $"{current}/{max}";
            }
            rewardProduct.Refresh(param.productParam);

            // Completed rows hide the button and show the complete animation. Otherwise the button
            // stays visible, and isReceive decides both whether it can be clicked and whether the
            // receive animation shows.
            if (param.isCompleted)
            {
                btnReceive.gameObject.SetActive(false);
                completeAnim.gameObject.SetActive(true);
            }
            else
            {
                btnReceive.gameObject.SetActive(true);
                completeAnim.gameObject.SetActive(false);
                if (param.isReceive)
                {
                    btnReceive.interactable = true;
                    receiveAnim.gameObject.SetActive(true);
                }
                else
                {
                    btnReceive.interactable = false;
                    receiveAnim.gameObject.SetActive(false);
                }
            }


            if (isInstantiate)
            {
                return;
            }

            isInstantiate = false;

            btnReceive.Text = param.btnReceiveString;
            // Clearing the listeners first keeps a reused cell from stacking them, so one click
            // invokes only the latest callback, and only once.
            btnReceive.onClick.RemoveAllListeners();
            btnReceive.onClick.AddListener(() =>
            {
                callback?.Invoke(gameObject);
            });
        }
    }

}
