using System;
using UnityEngine;

namespace Quaretra
{
	public static class ExceptionControl
	{
		/// <summary>
		/// Reports an exception that was caught and handled: it is logged as an error and recorded
		/// with the crash reporter under id, the fixed id of the place that caught it.
		/// </summary>
		public static void Except(string id, Exception ex)
		{
			Debug.LogError("[" + id + "] " + ex);

			Fabric.Crashlytics.Crashlytics.RecordCustomException(id, ex.Message, ex.StackTrace);
		}
	}
}
