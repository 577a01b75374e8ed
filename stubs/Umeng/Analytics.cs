// Stand-in for the Umeng analytics SDK (Umeng.Analytics and Umeng.GA): no network; each call is
// recorded in Analytics.sent, and printed to the console while logging is on. Never throws.
using System;
using System.Collections.Generic;

namespace Umeng
{
	public class Analytics
	{
		/// <summary>
		/// Every event and lifecycle call made so far, in order, e.g. "Event addheart FixWifi_True".
		/// </summary>
		public static readonly List<string> sent = new List<string>();
		public static string appKey;
		public static string channelId;
		public static bool logEnabled;

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Analytics.appKey = appKey;
			Analytics.channelId = channelId;
			Record("Start " + appKey + " " + channelId);
		}

		public static void SetLogEnabled(bool value)
		{
			logEnabled = value;
		}

		public static void Event(string eventId, string label)
		{
			Record("Event " + eventId + " " + label);
		}

		public static void onPause()
		{
			Record("onPause");
		}

		public static void onResume()
		{
			Record("onResume");
		}

		public static void onKillProcess()
		{
			Record("onKillProcess");
		}

		internal static void Record(string entry)
		{
			sent.Add(entry);
			if (logEnabled)
				Console.WriteLine("[Umeng] " + entry);
		}
	}

	/// <summary>
	/// Level reports: recorded in Analytics.sent like the other events.
	/// </summary>
	public class GA
	{
		public static void StartLevel(string level)
		{
			Analytics.Record("StartLevel " + level);
		}

		public static void FinishLevel(string level)
		{
			Analytics.Record("FinishLevel " + level);
		}

		public static void FailLevel(string level)
		{
			Analytics.Record("FailLevel " + level);
		}
	}
}
