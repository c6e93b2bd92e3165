/*
 * Fills the card book summary panel: one chart bar per cell view, the heart total, the owned and
 * maximum card counts, and the next collection reward. When isNext is false, the reward area is
 * replaced by a completed image. Receive and list actions are reported through DoEvent with an
 * EventType and no payload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;


namespace Quaretra
{
	public class CardBookChartView : View
	{
		public class Param
		{
			public List<CardBookChartCellView.Param> cellParams;

			public int heart;
			public string heartDesc;

			public int cardCount;
            public int cardMaxCount;

			public bool isNext;

			public string rewardHeader;
			public ProductView.Param productParam;
			public string btnReceiveText;
			public bool isReceive;

			public string btnListText;
			public bool isNew;
		}

		public enum EventType
		{
			Receive,
			List,
		}

		[SerializeField]
		CardBookChartCellView[] cellViews = null;

		[SerializeField]
		Text heart = null;

		[SerializeField]
		Text heartDesc = null;

		[SerializeField]
		Text count = null;

        [SerializeField]
        Text rewardHeader = null;

		[SerializeField]
		ProductView rewardProduct = null;

		[SerializeField]
        ExpandButton btnReceive = null;

        [SerializeField]
        Image complete = null;

        [SerializeField]
        ExpandButton btnList = null;

		[SerializeField]
		Image mark = null;

		//===================================================================

		public void Refresh(Param param)
		{
			// cellParams is read at the same index, so it needs at least as many entries as
			// cellViews; a null view or null entry leaves that bar as it was.
			for(int i=0; i<this.cellViews.Length; ++i)
			{
				var view = cellViews[i];
				if (view == null) continue;

                var p = param.cellParams[i];
				if (p == null) continue;

				view.Refresh(p);
			}

			string cardCount = param.cardCount.ToCommaSeparatedStringI();
			string cardMaxCount = param.cardMaxCount.ToCommaSeparatedStringI();

			this.heart.text = param.heart.ToCommaSeparatedStringI();
			this.heartDesc.text = param.heartDesc;

			// Rich-text markup tints only the owned count, while the maximum keeps the label's own
			// colour.
			this.count.text = string.Format("<color=#6CC2FFFF>{0}</color>/{1}", cardCount, cardMaxCount);

			if (param.isNext)
			{
                this.rewardHeader.text = param.rewardHeader;
				this.rewardProduct.gameObject.SetActive(true);
				this.rewardProduct.Refresh(param.productParam);
				this.btnReceive.gameObject.SetActive(true);
				this.btnReceive.Text = param.btnReceiveText;
				// The receive button stays visible while a reward is pending, but it accepts
				// clicks only when isReceive is true.
				this.btnReceive.interactable = param.isReceive;
				this.complete.gameObject.SetActive(false);
			}
			else
			{
                this.rewardHeader.text = "-";
				this.rewardProduct.gameObject.SetActive(false);
				this.btnReceive.gameObject.SetActive(false);
			    this.complete.gameObject.SetActive(true);
			}

			this.btnList.Text = param.btnListText;
            this.mark.gameObject.SetActive(param.isNew);
		}

		public void OnReceive()
		{
			this.DoEvent<EventType>(EventType.Receive, null);
		}

		public void OnList()
		{
			this.DoEvent<EventType>(EventType.List, null);
		}
	}
}
