/*
 * Sends analytics events to up to two GoogleAnalyticsV4 trackers and tags each event with the
 * player id from the chosen achievements backend. Initialize acts only when the one tracker is
 * assigned: it starts a session there and logs the device id (with _pirate added for pirate
 * builds), culture, language and, if set, the version. DoLog and RegisterWindow send to each
 * tracker that is not null.
 */
using Cult;
using System.Globalization;
using UnityEngine;

namespace RentaTro.Analytics
{
	public class GoogleAnalytiscManager : AnalyticsManager {
		public GoogleAnalyticsV4 one;
		public GoogleAnalyticsV4 all;

		public RentaTro.AchievementsAndLeaderboards.AchievementsAndLeaderboardsManager Achievements
		{
			get
			{
				// Looked up lazily because the achievements backend is only chosen in
				// RentaTroManager.Start.
				if (_achievements == null)
				{
					_achievements = RentaTroManager.instance.achievements;
				}
				return _achievements;
			}
		}

		private RentaTro.AchievementsAndLeaderboards.AchievementsAndLeaderboardsManager _achievements;

		public override void Initialize()
		{
			base.Initialize();
			if (one != null) {
				one.StartSession();
				string identifier = SystemInfo.deviceUniqueIdentifier;
				if (GameFlowController.i.pirateVersionController.IsPirateVersion()) {
					identifier += "_pirate";
				}

				DoLog("DeviceIdentifier", identifier);
				DoLog("CultureName", CultureInfo.CurrentCulture.Name);
				DoLog("Language", CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);
				if (_versionSettings != null)
					DoLog("Version", _versionSettings.Version);
			}
		}

		public override void DoLog(string a, string b = "", int val = 0) {
			// The player id comes through Achievements, and RentaTroManager.Start assigns that
			// backend before it initializes analytics.
			string PlayerDataString = "" + Achievements.PlayerId;
			if (all != null)
				all.LogEvent(a, b, PlayerDataString, val);
			if (one != null)
				one.LogEvent(a, b, PlayerDataString, val);
		}

		public override void RegisterWindow(string name)
		{
			base.RegisterWindow(name);
			// Each screen is also logged as a MissionActive event before the screen view is
			// recorded.
			DoLog("MissionActive", name);
			if (all != null)
				all.LogScreen(name);
			if (one != null)
				one.LogScreen(name);
		}
	}
}
