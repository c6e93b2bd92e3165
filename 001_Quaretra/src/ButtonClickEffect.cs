/*
 * On each pointer click, fades the overlay image up to alphaValue over fadeInTime. After
 * fadeOutTime has passed in unscaled time, it snaps the image back to transparent. OnEnable hides
 * the image first, so each activation starts clear.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ext.Unity3D;
using Ext.Async;

public class ButtonClickEffect : ManagedComponent, IPointerClickHandler
{
	[SerializeField] private Image effectImage;
	[SerializeField] private float alphaValue;
	[SerializeField] private float fadeInTime;
	[SerializeField] private float fadeOutTime;

	private float fadeTime;

	private void OnEnable()
	{
		effectImage.canvasRenderer.SetAlpha( 0f );
	}

	public void OnPointerClick( PointerEventData eventData )
	{
		effectImage.CrossFadeAlpha( alphaValue, fadeInTime, true );
		CoroutineTaskManager.AddTask(
			Fade
			(
				fadeOutTime,
				() =>
				{
					effectImage.CrossFadeAlpha( 0, 0, true );
				}
			)
		);
	}

	/// <summary>
	/// Counts elapsed time with unscaled delta, so a timeScale of zero does not stall the wait.
	/// With time 0 no frame is waited before the callback runs.
	/// </summary>
	private IEnumerator Fade( float time, Action resultCallback )
	{
		var wfef = new WaitForEndOfFrame();
		if( time != 0 )
		{
			fadeTime = 0f;
			while( fadeTime < time )
			{
				fadeTime += Time.unscaledDeltaTime;
				yield return wfef;
			}
		}

		if( resultCallback != null )
		{
			resultCallback();
		}
	}
}
