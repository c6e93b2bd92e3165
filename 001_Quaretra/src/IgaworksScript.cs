/*
 * Gives a static API for identity, session, purchase, cohort, logging and local push calls, plus a
 * LogType enum and a public constructor. Every method body is empty, so any call returns at once
 * and its arguments are ignored.
 */
using UnityEngine;

public class IgaworksScript
{
	public enum LogType
	{
		LOGINFO = 0,
		LOGDEBUG = 1,
		LOGTRACE = 2
	}

	public IgaworksScript ()
	{
	}

	#region global

	public static void Close ()
	{
	}

	/// <summary>
	/// Both keys default to null, so it can be called with no arguments.
	/// </summary>
	public static void InitPlugin (string appKey = null, string hashKey = null)
	{
	}

	public static void SetUserID (string userID)
	{
	}

	public static void SetAge (int age)
	{
	}

	public static void SetGender (bool isMale)
	{}

	public static void FirstTimeExperience (string name)
	{
	}

	public static void Purchase (string orderID, string productID, string productName, double price, int quantity, string currency, string category)
	{
	}

	public static void Retention (string name)
	{}

	public static void SetCustomCohort (int cohortVariable, string cohort)
	{}

	public static void SetTargetingData (string userGroup, int userData)
	{}

	public static void EndSession ()
    {}

	public static void StartSession ()
    {}

	public static void SetLogLevel (LogType type)
    {}


	#endregion

	#region push

	public static void SetNotificationOption ()
    {}


	/// <summary>
	/// Only the first five parameters are required; the three big-text strings default to null.
	/// </summary>
	public static void SendLocalPushNotification (bool isBigText, long second, string contentText, int eventId, bool alwaysIsShown, string bigContentTitle = null, string bigText = null,
		string summaryText = null)
    {}

	public static void CencelLocalPushNotification (int eventId)
    {}



	#endregion
}
