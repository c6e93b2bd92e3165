using UnityEngine;

public static class MathHelper
{
	/// <summary>
	/// Progress target for a step of a timed progress bar (the loading screen): the bar moves from
	/// prev towards target as the time since startTime fills duration, reaching target once
	/// duration has passed, so quick steps cannot run the bar ahead of the time.
	/// </summary>
	public static float CalculateATS(float startTime, float duration, float target, float prev)
	{
		float time01 = (0.0f < duration) ? Mathf.Clamp01((Time.time - startTime) / duration) : 1.0f;

		return Mathf.Lerp(prev, target, time01);
	}
}
