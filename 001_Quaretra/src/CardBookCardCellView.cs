/*
 * Shows one card in the card book, passing its display data to a CardSmallView and toggling a
 * new-card mark from isNew.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;


namespace Quaretra
{
	public class CardBookCardCellView : View
	{
		public class Param
		{
			public CardSmallView.Param cardParam;
			public bool isNew;
		}

		[SerializeField]
		CardSmallView card = null;

		[SerializeField]
		Image mark = null;

		public void Refresh(Param param)
		{
			this.card.Refresh(param.cardParam);
			this.mark.gameObject.SetActive(param.isNew);
		}
	}
}
