/*
 * Downloads the terms text and then the policy text, splits each into parts at line breaks, and
 * shows all five parts in one popup whose OK closes the presenter. GetPolicy starts only inside
 * the GetTerms callback, and each getter reports any failure by passing nulls to its callback. A
 * null part opens the failure notice, whose button calls SystemControl.Reset, so a partial set is
 * never shown. Each LoadingIndicator.Active is matched by the Complete at the top of the download
 * callback, on success and on failure.
 */
using Ext.Collection;
using Ext.Debugging;
using Ext.Unity3D.Cdn;
using Ext;
using System;
using UnityEngine;

namespace Quaretra {
	public class TermsAndPolicyPresenter : IPresenter {
		protected override void OnOpen() {
			LoadingIndicator.Active(5007);
			GetTerms(delegate(string terms1, string terms2, string terms3) {
				if(terms1 == null || terms2 == null || terms3 == null) {
					OpenTermsAndPolicyLoadFailPopup(delegate {
						SystemControl.Reset();
					});
				} else {
					LoadingIndicator.Active(5008);
					GetPolicy(delegate(string policy1, string policy2) {
						if(policy1 == null || policy2 == null) {
							OpenTermsAndPolicyLoadFailPopup(delegate {
								SystemControl.Reset();
							});
						} else {
							TermsAndPolicyPopup.Param p = new TermsAndPolicyPopup.Param();
							p.title = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_POLICY_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Title, 0);
							p.termsTitle = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_POLICY_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Message, 0);
							p.policyTitle = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_POLICY_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Message, 1);
							p.agree = LocaleControl.GetString(20403113);
							p.btnOkText = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_AND_POLICY_TITLE_TEXT, LocaleControl.LanguageBuiltInType, LocaleType.Button, 0);
							// Trim drops whitespace left at the split points, such as the newline
							// that policy2 starts with.
							p.terms1 = terms1.Trim();
							p.terms2 = terms2.Trim();
							p.terms3 = terms3.Trim();
							p.policy1 = policy1.Trim();
							p.policy2 = policy2.Trim();
							// Only an OK result closes the presenter; other results do nothing
							// here.
							Popup.Open("Popup_TermsAndPolicy", p, delegate(Popup pop, Popup.Result btn) {
								if(btn.isOk) {
									Close(true);
								}
							});
						}
					});
				}
			});
		}

		/// <summary>
		/// Delivers three strings on success, or three nulls when the download fails or splitting
		/// throws; the callback may be null. The URL is the TRM_KR_URL value when LanguageCode is 0
		/// and the TRM_EN_URL value otherwise, with the current UTC time in milliseconds appended
		/// as t, so each call asks for a distinct URL.
		/// </summary>
		public void GetTerms(Action<string, string, string> callBack) {
			GameConfig mConfigKey = (LocaleControl.LanguageCode == 0) ? GameConfig.TRM_KR_URL : GameConfig.TRM_EN_URL;
			System.Text.StringBuilder mBuilder = new System.Text.StringBuilder(ConfigControl.GetSafe(string.Empty, mConfigKey));
			mBuilder.Append("?t=").Append(TimeExtension.DateTimeToUnixTimeMs(DateTime.UtcNow));
			string url = mBuilder.ToString();
			string termsText = string.Empty;

			WWWFile.LoadFrom_Location(WWWFile.TYPE.TEMP, WWWFile.Location.CreateNet(url, true, null), 0U, WWWFile.ORDER.TYPE_0,
				delegate(WWWFile.Result ret) {
					LoadingIndicator.Complete();
					if(ret.Value.IsSucceed) {
						try {
							termsText = ret.Value.Utf8;

							// These equal thirds, the last taking the remainder, are only used to
							// find the first newline in the middle and last thirds; the real parts
							// are cut below.
							string terms1 = termsText.Substring(0, termsText.Length / 3);
							string terms2 = termsText.Substring(termsText.Length / 3, termsText.Length / 3);
							string terms3 = termsText.Substring(termsText.Length / 3 * 2, termsText.Length / 3 + termsText.Length % 3);

							// On empty text IndexOf returns -1, Substring(0, -1) throws, and the
							// catch reports three nulls.
							int t2Idx = terms2.IndexOf("\n");
							int t3Idx = terms3.IndexOf("\n");
							// t2Start and t4Start are the absolute indexes of those newlines, and
							// the parts exclude them. Example: length 30 with newlines at 13 and
							// 24 gives terms1 = 0..12, terms2 = 14..23 and terms3 = 25..29.
							int t2Start = termsText.Length / 3 + t2Idx;
							int t3Start = termsText.Length / 3 + t2Idx + 1;
							int t4Start = termsText.Length / 3 * 2 + t3Idx;
							int t4EndIdx = t4Start + 1;
							int t4Length = termsText.Length - t4EndIdx;

							// Any exception from these Substring calls is caught below and
							// reported as a failure.
							terms1 = termsText.Substring(0, t2Start);
							terms2 = termsText.Substring(t3Start, t4Start - t3Start);
							terms3 = termsText.Substring(t4EndIdx, t4Length);

							if(callBack != null) {
								callBack(terms1, terms2, terms3);
							}
						} catch(Exception e) {
							DebugX.LogWarning("TERMS_LOAD_EXCEPT. Exception: {0}", e.ToString());
							if(callBack != null) {
								callBack(null, null, null);
							}
						}
					} else {
						if(callBack != null) {
							callBack(null, null, null);
						}
					}
				}
			);
		}

		/// <summary>
		/// Same contract as GetTerms with two parts, using the PRI_KR_URL or PRI_EN_URL value.
		/// </summary>
		public void GetPolicy(Action<string, string> callBack) {
			GameConfig mConfigKey = (LocaleControl.LanguageCode == 0) ? GameConfig.PRI_KR_URL : GameConfig.PRI_EN_URL;
			System.Text.StringBuilder mBuilder = new System.Text.StringBuilder(ConfigControl.GetSafe(string.Empty, mConfigKey));
			mBuilder.Append("?t=").Append(TimeExtension.DateTimeToUnixTimeMs(DateTime.UtcNow));
			string url = mBuilder.ToString();
			string policyText = string.Empty;

			WWWFile.LoadFrom_Location(WWWFile.TYPE.TEMP, WWWFile.Location.CreateNet(url, true, null), 0U, WWWFile.ORDER.TYPE_0,
				delegate(WWWFile.Result ret) {
					LoadingIndicator.Complete();
					if(ret.Value.IsSucceed) {
						try {
							policyText = ret.Value.Utf8;

							string policy1 = policyText.Substring(0, policyText.Length / 2);
							string policy2 = policyText.Substring(policyText.Length / 2 + 1, policyText.Length - (policyText.Length / 2) - 1);

							int t2Idx = policy2.IndexOf("\n");
							// The first cuts only serve to find the first newline at or after
							// index Length / 2 + 1; since policy2 began there, t2Start is one less
							// than the newline's absolute index. Example: length 20 with a newline
							// at 14 gives t2Idx 3, t2Start 13, policy1 = 0..12 and policy2 =
							// 14..19, beginning with that newline.
							int t2Start = policyText.Length / 2 + t2Idx;
							int t2StartIdx = t2Start + 1;
							int t2Length = policyText.Length - t2StartIdx;

							policy1 = policyText.Substring(0, t2Start);
							policy2 = policyText.Substring(t2StartIdx, t2Length);

							if(callBack != null) {
								callBack(policy1, policy2);
							}
						} catch(Exception e) {
							DebugX.LogWarning("POLICY_LOAD_EXCEPT. Exception: {0}", e.ToString());
							if(callBack != null) {
								callBack(null, null);
							}
						}
					} else {
						if(callBack != null) {
							callBack(null, null);
						}
					}
				}
			);
		}

		/// <summary>
		/// Shows the one-button load-failure notice and runs the optional callback on any result;
		/// returns the opened popup.
		/// </summary>
		private Popup OpenTermsAndPolicyLoadFailPopup(Action callback = null) {
			MessagePopup.Param param = new MessagePopup.Param();
			param.title = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_POLICY_LOAD_FAIL_TEXT, LocaleType.Title);
			param.message = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_POLICY_LOAD_FAIL_TEXT, LocaleType.Message);
			param.btnOkText = LocaleControl.GetString((int)LocaleName.POPUP_TERMS_POLICY_LOAD_FAIL_TEXT, LocaleType.Button);
			return Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if(callback != null) {
					callback();
				}
			});
		}
	}
}
