/*
 * Hosts the card book scene's three subviews (chart, list and detail) and switches among them,
 * also setting the scene title and the width of the top divider images. Each ShowXxxLayout call
 * first deactivates all three subviews through HideAll and then activates only the requested one,
 * so one subview is active afterward. Show and Hide instead pass Show or Hide to every subview
 * together with the title. The Help, Home and Back callbacks raise events through DoEvent.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;

namespace Quaretra
{
    public class CardBookView : SceneView
    {
        #region Inner Class
        /// <summary>
        /// Event values raised by OnHelp and OnHome; OnBack raises SystemEvent.Back instead of a
        /// value from this enum.
        /// </summary>
        public enum EventType
        {
            Help,
            Home,
        }
        #endregion

        #region Inspector
        [SerializeField]	private Text            title;
        [SerializeField]	private Image[]         topSides;   // @ 상단 두께구분 표시 이미지들(상단 가로길이 세팅)

        [SerializeField]	private CardBookChartView   chartView;
        [SerializeField]	private CardBookListView    listView;
        [SerializeField]	private CardBookDetailView  detailView;
        #endregion

        #region Property Control
        public CardBookChartView ChartView
        {
            get { return this.chartView; }
        }

        public CardBookListView ListView
        {
            get { return this.listView; }
        }

        public CardBookDetailView DetailView
        {
            get { return this.detailView; }
        }
        #endregion

        #region Override Member(s)

        /// <summary>
        /// Hides the base view, the title and every subview in one call; Show below brings all
        /// three subviews back together rather than only the active one.
        /// </summary>
        public override void Hide ()
        {
            base.Hide ();

            // @ Scene UI
            this.title.gameObject.SetActive (false);

            // @ Subview
            this.chartView.Hide ();
            this.listView.Hide ();
            this.detailView.Hide ();
        }

        public override void Show ()
        {
            base.Show ();

            // @ Scene UI
            this.title.gameObject.SetActive (true);

            // @ Subview
            this.chartView.Show ();
            this.listView.Show ();
            this.detailView.Show ();
        }
        #endregion

        #region Helper Method(s)

        /// <summary>
        /// The chart layout uses a divider width of 380, while the list and detail layouts use 450.
        /// Null entries in topSides are skipped, so empty inspector slots are ignored.
        /// </summary>
        public void ShowChartLayout (string titleText)
        {
            // @ 현재 레이아웃만 표시
            HideAll ();
            chartView.Active ();

            // @ background 페이지에 표시될 화면타이틀
            this.title.text = titleText;

            // @ 상단 두께구분 표시 라인 리사이징
            for (int i = 0; i < this.topSides.Length; i++)
            {
                var e = this.topSides [i];

                if (e == null)
                {
                    continue;
                }

                e.rectTransform.SetSizeDeltaWidth (380); // @ 380
            }
        }

        /// <summary>
        /// Same sequence as ShowChartLayout (deactivate all, activate one, set title, resize
        /// dividers), but with a divider width of 450.
        /// </summary>
        public void ShowListLayout (string titleText)
        {
            // @ 현재 레이아웃만 표시
            HideAll ();
            listView.Active ();

            // @ background 페이지에 표시될 화면타이틀
            this.title.text = titleText;

            // @ 상단 두께구분 표시 라인 리사이징
            for (int i = 0; i < this.topSides.Length; i++)
            {
                var e = this.topSides [i];

                if (e == null)
                {
                    continue;
                }

                e.rectTransform.SetSizeDeltaWidth (450);
            }
        }

        public void ShowDetailLayout (string titleText)
        {
            HideAll ();
            detailView.Active ();

            // @ background 페이지에 표시될 화면타이틀
            this.title.text = titleText;

            // @ 상단 두께구분 표시 라인 리사이징
            for (int i = 0; i < this.topSides.Length; i++)
            {
                var e = this.topSides [i];

                if (e == null)
                {
                    continue;
                }

                e.rectTransform.SetSizeDeltaWidth (450);
            }
        }

        #endregion

        #region Callback(s) On Event
        public void OnHelp ()
        {
            DoEvent (EventType.Help, null);
        }
        public void OnHome ()
        {
            DoEvent (EventType.Home, null);
        }
        /// <summary>
        /// Raises the generic SystemEvent.Back rather than a value of this view's EventType.
        /// </summary>
        public void OnBack ()
        {
            DoEvent (SystemEvent.Back, null);
        }
        #endregion

        /// <summary>
        /// Deactivates every subview so the caller can then activate one; each ShowXxxLayout method
        /// relies on calling this before Active.
        /// </summary>
        private void HideAll ()
        {
            chartView.Inactive ();
            listView.Inactive ();
            detailView.Inactive ();

        }
    }
}
