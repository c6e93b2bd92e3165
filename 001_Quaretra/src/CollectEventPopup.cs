/*
 * Event popup that shows an event's description, item name and item count, a CDN-loaded background
 * and item icon, and general and premium box views. All of these are refreshed from its Param in
 * OnRefresh, and the two box views are exposed to callers.
 */
using System;
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;
using Quaretra;

namespace Quaretra
{
	public class CollectEventPopup : MessagePopup
	{
		public class Param : MessagePopup.Param
		{
			public string eventDescription;
			public string itemName;
			/// <summary>
			/// Called on every refresh, so the displayed count is the value at that moment, not the
			/// value when the param was built.
			/// </summary>
			public Func<string> eventItemCount;

			public WWWFile.DownloadPath itmeIconPath;
			public WWWFile.DownloadPath backgroundPath;

			public GeneralBoxView.Param generalBoxParam;
			public PremiumBoxView.Param premiumBoxParam;
		}
		
		[SerializeField] RawImage background;
		[SerializeField] RawImage itemIcon;
		[SerializeField] Text eventDescription;
		[SerializeField] Text itemName;
		[SerializeField] Text eventItemCount;

		[SerializeField] GeneralBoxView generalBox;
		[SerializeField] PremiumBoxView premiumBox;

		public GeneralBoxView GeneralBox
		{
			get { return this.generalBox; }
		}
		
		public PremiumBoxView PremiumBox
		{
			get {return this.premiumBox; }
		}

		/// <summary>
		/// Adds nothing to the base build. All content is applied in OnRefresh, so each refresh
		/// updates it.
		/// </summary>
		protected override void OnBuild()
		{
			base.OnBuild();

		}
		
		protected override void OnRefresh()
		{
			base.OnRefresh();
			
			Param param = (Param)paramBuffer;

			title.text = param.title;
			URLsControl.SetCdnTexture(background, param.backgroundPath, null, null, false, true, null);
			URLsControl.SetCdnTexture(itemIcon, param.itmeIconPath, null, null, true, true, null);
			eventDescription.text = param.eventDescription;
			eventItemCount.text = param.eventItemCount();
			itemName.text = param.itemName;
			
			generalBox.Refresh(param.generalBoxParam);
			premiumBox.Refresh(param.premiumBoxParam);
		}
	}
}
