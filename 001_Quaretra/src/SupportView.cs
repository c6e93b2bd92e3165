/*
 * The support menu: it shows localized button labels, a contact email and a version string, and
 * turns each button press into a TouchEvent for the view's listener. A caller gets the reused
 * Param from GetParam, fills it and passes it to Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext;
using System;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using Quaretra;

namespace Quaretra
{
	public class SupportView : View
	{
		/// <summary>
		/// The handlers map one-to-one onto these values. SwitchAccount keeps a handler even though
		/// Refresh hides its button.
		/// </summary>
		public enum TouchEvent
		{
			Customer,
			Terms,
			Privacy,
			Manage,
			Help,
			Credit,
            SwitchAccount,
		}
			
		[SerializeField]
		ExpandButton btnCustomer;
		[SerializeField]
		ExpandButton btnTerms;
		[SerializeField]
		ExpandButton btnPrivacy;
		[SerializeField]
		ExpandButton btnHelp;
		[SerializeField]
		ExpandButton btnManage;
		[SerializeField]
		ExpandButton btnCredit;
		[SerializeField]
		Text email;
		[SerializeField]
		ExpandButton btnSwitchAccount;
		[SerializeField]
		Text version;

		public SupportView()
		{
		}
		#region Param
		public class Param : IDisposable
		{
			public string customerText;
			public string termsText;
			public string privacyText;
			public string manageText;
			public string helpText;
			public string creditText;
			public string emailText;
			public string versionText;

			/// <summary>
			/// Nulls every field, so a reused buffer carries no text over from an earlier fill.
			/// </summary>
			public void Dispose()
			{
				this.customerText = null;
				this.termsText = null;
				this.privacyText = null;
				this.manageText = null;
				this.helpText = null;
				this.creditText = null;
				this.emailText = null;
				this.versionText = null;
			}
		}

		Param paramBuffer;

		/// <summary>
		/// The first call returns a new instance. Later calls clear and return the same object, so
		/// a caller must finish with one Param before requesting another.
		/// </summary>
		public Param GetParam()
		{
			if (null == this.paramBuffer) {
				return this.paramBuffer = new Param();
			}

			this.paramBuffer.Dispose();
			return this.paramBuffer;
		}
		public void Refresh(Param p)
		{
			this.btnCustomer.Text = p.customerText;
			this.btnTerms.Text = p.termsText;
			this.btnPrivacy.Text = p.privacyText;
			this.btnManage.Text = p.manageText;
			this.btnHelp.Text = p.helpText;
			this.btnCredit.Text = p.creditText;
			this.email.text = p.emailText;
			this.version.text = p.versionText;
            // The switch-account button is hidden on every refresh, whatever the Param holds.
            this.btnSwitchAccount.gameObject.SetActive(false);

		}
		#endregion
		#region Event
		public void OnCustomer()
		{
			DoEvent(TouchEvent.Customer);
		}
		public void OnTerms()
		{
			DoEvent(TouchEvent.Terms);
		}
		public void OnPrivacy()
		{
			DoEvent(TouchEvent.Privacy);
		}
		public void OnManage()
        {
            DoEvent(TouchEvent.Manage);
		}
		public void OnHelp()
		{
			DoEvent(TouchEvent.Help);
		}
		public void OnCredit()
		{
			DoEvent(TouchEvent.Credit);
		}
        public void OnSwitchAccount()
        {
            DoEvent(TouchEvent.SwitchAccount);
        }
		#endregion
	}
}
