using Ext.Unity3D;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	/// <summary>
	/// Ad popup whose OK button can stay disabled, showing animated loading text until isSetOn
	/// reports ready.
	/// </summary>
	public class ADPopup : MessagePopup
	{	
		public enum TouchEvent
		{
			AD,
		}

		public class Param : MessagePopup.Param
		{
			//---------------------------------------------------------------------
			// 
			// 멤버 변수
			//
			//---------------------------------------------------------------------
			/// <summary>
			/// 광고 종류
			/// </summary>
			public ADType type;
			
			/// <summary>
			/// 광고 보기 버튼 활성
			/// </summary>
			public bool isOkEnable;
			
			/// <summary>
			/// 광고 보기 버튼 텍스트
			/// </summary>
			public string loadingText;
			
			/// <summary>
			/// 버튼 텍스트 완료
			/// </summary>
			public string completeText;
			
			/// <summary>
			/// 버튼 텍스트 공통 문자
			/// </summary>
			public string[] pointText;
			
			/// <summary>
			/// 버튼 텍스트 변경 대기 시간
			/// </summary>
			public float pointChangeTime;
			
			/// <summary>
			/// 포인트 문장
			/// </summary>
			public string itemText;

			public Func<bool> isSetOn;
		}
		
		//---------------------------------------------------------------------
		// 
		// 스크립트
		//
		//---------------------------------------------------------------------
		protected override void OnBuild()
		{
			base.OnBuild();
			
			var param = (Param) paramBuffer;

			BtnOkEnable = param.isOkEnable;
			
			// The loading loop starts only when the button begins disabled; otherwise the button
			// is usable right away.
			if(param.isOkEnable == false)
				CoroutineTaskManager.AddTask(OnProgress(param));
		}

		public override void OnBack()
		{
			// Clears any result so backing out does not report an earlier OK.
			retBuffer.Clear();

			base.OnBack();
		}

	    /// <summary>
	    /// Each pass waits a frame and then pointChangeTime seconds, and shows loadingText plus the
	    /// next pointText entry, wrapping to the first. isSetOn is checked only after an update, so
	    /// at least one suffix is always shown. pointText must not be empty. Closing the popup ends
	    /// the loop without enabling the button.
	    /// </summary>
	    private IEnumerator OnProgress(Param param)
	    {
			int index = 0;
			var wfef = new WaitForEndOfFrame();
			
			do
			{
				yield return wfef;
				
				if(IsOpened == false)
					yield break;
				
				var wfs = new WaitForSeconds(param.pointChangeTime);
				
				yield return wfs;
				
				if(index >= param.pointText.Length)
					index = 0;
				
				var sb = new System.Text.StringBuilder(param.loadingText);
				
				sb.Append(param.pointText[index]);
				
				BtnOkString = sb.ToString();
				
				++index;
			}while(param.isSetOn() == false);
				
			BtnOkString = param.completeText;
			BtnOkEnable = true;
	    }

		/// <summary>
		/// OK 버튼.
		/// </summary>
		public void OnclickOK()
		{
			retBuffer.isOk = true;
			// OK here is reported as not a user action.
			retBuffer.isUserAction = false;
			
			if(ResultCallback != null)
				ResultCallback(this, retBuffer);
		}
	}
}
