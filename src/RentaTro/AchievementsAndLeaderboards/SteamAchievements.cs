/*
 * Connects the game's achievements, stats and leaderboards to Steamworks, and most public calls
 * only log or return when SteamManager reports Steam is not running. Initialize registers the
 * Steam stat callbacks and starts one asynchronous FindLeaderboard per entry in _leaderboardNames.
 * Each find result arrives through a static CallResult and is stored in _currentLeaderboards, and
 * PublishScore uploads only after at least one result has returned. Update keeps requesting stats
 * until a request succeeds. Once OnUserStatsReceived marks the stats valid, Update pumps
 * SteamAPI.RunCallbacks about every five seconds. Unlock and IncrementStats write through
 * SteamUserStats first and then let the base class record the change.
 */
namespace RentaTro.AchievementsAndLeaderboards
{
	using System;
	using UnityEngine;
	using UnityEngine.XR;
	using Steamworks;

	public class SteamAchievements : AchievementsAndLeaderboardsManager
	{
		/// <summary>
		/// One pending FindLeaderboard call per leaderboard index, set by InitSteamLeaderboard in
		/// the same order as _leaderboardNames; being static, it is shared by all instances.
		/// </summary>
		private static CallResult<LeaderboardFindResult_t>[] _findResults = new CallResult<LeaderboardFindResult_t>[]
		{
			new CallResult<LeaderboardFindResult_t>(),
			new CallResult<LeaderboardFindResult_t>()
		};
		/// <summary>
		/// One CallResult shared by every upload; each PublishScore points it at its newest call.
		/// </summary>
		private static CallResult<LeaderboardScoreUploaded_t> _uploadResult = new CallResult<LeaderboardScoreUploaded_t>();

		/// <summary>
		/// With KeepBest, Steam keeps a player's best score instead of overwriting it with a worse
		/// one.
		/// </summary>
		private const ELeaderboardUploadScoreMethod LEADERBOARD_METHOD = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;

		/// <summary>
		/// Handles are stored at the index their find was issued for, indexed by LeaderboardType.
		/// </summary>
		private static SteamLeaderboard_t[] _currentLeaderboards;

		/// <summary>
		/// The index of the find result being handled. The lambda in InitSteamLeaderboard writes it
		/// just before OnLeaderboardFindResult reads it, which is how that static handler knows
		/// which slot to fill.
		/// </summary>
		private static int _fetchedLeaderboards = 0;

		/// <summary>
		/// When true, Update calls SteamUserStats.StoreStats every frame until one call succeeds.
		/// </summary>
		private bool _storeStats = false;

		/// <summary>
		/// Set by OnUserStatsReceived once Steam returns this game's stats; before that, Update
		/// neither pumps callbacks nor stores stats.
		/// </summary>
		private bool _statsValid = false;

		/// <summary>
		/// Stays false until RequestCurrentStats succeeds, so Update asks again each frame;
		/// InitializeSteamworks resets it.
		/// </summary>
		private bool _requestedStats = false;

		private Callback<UserStatsReceived_t> _userStatsReceived;
		private Callback<UserStatsStored_t> _userStatsStored;
		private Callback<UserAchievementStored_t> _userAchievementStored;

		/// <summary>
		/// This app's id, compared with each incoming callback's game id so that other games' stats
		/// are ignored.
		/// </summary>
		private CGameID _gameId;

		/// <summary>
		/// Static flag set by whichever find result arrives first; PublishScore checks it before
		/// uploading.
		/// </summary>
		private static bool _initializedLeaderboards = false;

		public SteamAchievements()
		{
		}

		/// <summary>
		/// Gives "Steam_" followed by the Steam user ID, or "Steam_" followed by the base id when
		/// Steam is not initialized.
		/// </summary>
		public override string PlayerId => $"Steam_{(SteamManager.Initialized ? SteamUser.GetSteamID().ToString() : base.PlayerId)}";

		public override void Initialize()
		{
			base.Initialize();
			InitializeSteamworks();
		}

		public override void PublishScore(int val, LeaderboardType leaderboard = LeaderboardType.Normal)
		{
			// Needs Steam running, at least one find result back, and AnyLeaderboard; otherwise
			// the score is dropped with a log message and is not queued.
			if (SteamManager.Initialized && _initializedLeaderboards && AnyLeaderboard)
			{
				UnityEngine.Debug.Log("uploading score(" + val + ") to steam leaderboard(" + _leaderboardNames[(int)leaderboard] + ")");
				// The handle is taken from the slot matching the LeaderboardType's integer value;
				// no detail data is sent (null, 0).
				SteamAPICall_t call = SteamUserStats.UploadLeaderboardScore(_currentLeaderboards[(int)leaderboard], LEADERBOARD_METHOD, val, null, 0);
				_uploadResult.Set(call, OnLeaderboardUploadResult);
			}
			else
			{
				UnityEngine.Debug.Log("Can't upload to the leaderboard because isn't loadded yet or leaderboards not supported");
			}
		}

		public override void Unlock(EAchievement toUnlock)
		{
			// Achievements are never unlocked while XR is enabled.
			if (XRSettings.enabled)
				return;
			// An achievement with no entry in the _achievements map is ignored without a message.
			if (SteamManager.Initialized && _achievements.TryGetValue(toUnlock, out var key))
			{
				try
				{
					// Reads the current unlock state first, so an achievement that is already
					// unlocked goes to AchievementAlreadyUnlocked instead of being set and stored
					// again.
					SteamUserStats.GetAchievement(key, out var result);
					if (!result)
					{
						SteamUserStats.SetAchievement(key);
						// Stored at once rather than through the _storeStats flag, so the unlock
						// reaches Steam immediately.
						SteamUserStats.StoreStats();
						base.Unlock(toUnlock);
					}
					else
						AchievementAlreadyUnlocked(toUnlock);
				}
				catch (Exception)
				{
					// Any exception from the Steam calls is logged with the API name and
					// swallowed; base.Unlock is skipped if the throw happened before it.
					Debug.LogError($"Problem with unlocking achievement: {key}");
				}
			}
		}

		public override void IncrementStats(EStats statType, int value = 1)
		{
			// Zero or negative increments are ignored, as are calls when Steam is not running and
			// stats with no mapped API name.
			if (value > 0 && SteamManager.Initialized && _stats.TryGetValue(statType, out var key))
			{
				try
				{
					// If Steam cannot read the stat, nothing is written and the base class is not
					// told. Example: a stored 7 with value 3 becomes 10.
					if (SteamUserStats.GetStat(key, out int old))
					{
						var total = old + value;
						// SetStat changes only the local copy; it reaches Steam's servers on a
						// later StoreStats call.
						SteamUserStats.SetStat(key, total);
						base.IncrementStats(statType, value);
					}
				}
				catch (Exception)
				{
					Debug.LogError($"Problem with incrementing stat: {key}");
				}
			}
		}

		private void InitializeSteamworks()
		{
			if (SteamManager.Initialized)
			{
				// The game language follows the Steam client's language setting.
				Cult.GameFlowController.i.translationTool.SetLanguageFromSteam(SteamApps.GetCurrentGameLanguage());
				Debug.Log("appid: " + SteamUtils.GetAppID().m_AppId);
				_gameId = new CGameID(SteamUtils.GetAppID());

				// Kept in fields so the callback registrations stay referenced while this object
				// exists.
				_userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
				_userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
				_userAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

				// Clearing both flags makes Update request the stats again from the start.
				_requestedStats = false;
				_statsValid = false;
				if(AnyLeaderboard)
					InitSteamLeaderboard();
			}
		}

		private void InitSteamLeaderboard()
		{
			// Sized to the number of names; each slot is filled when its find result returns.
			_currentLeaderboards = new SteamLeaderboard_t[_leaderboardNames.Length];
			int leaderboard = 0;
			foreach (string name in _leaderboardNames)
			{
				SteamAPICall_t call = SteamUserStats.FindLeaderboard(name);
				// Copied into a variable local to the loop body so each lambda keeps its own
				// index; the shared counter would have moved on by the time the result arrives.
				int index = leaderboard++;
				_findResults[index].Set(call, (result, failure) =>
				{
					_fetchedLeaderboards = index;
					OnLeaderboardFindResult(result, failure);
				});
			}
		}

		public override void StoreStats()
		{
			if (SteamManager.Initialized)
			{
				// Steam is asked to store first, and the base class then does its own storing.
				SteamUserStats.StoreStats();
				base.StoreStats();
			}
		}

		private void Update()
		{
			if (SteamManager.Initialized)
			{
				if (!_requestedStats)
				{
					// Is Steam loaded? If not we can't get stats.
					if (SteamManager.Initialized)
					{
						bool bSuccess = SteamUserStats.RequestCurrentStats();
						// A false return leaves the flag unset, so the request is repeated on the
						// next frame.
						_requestedStats = bSuccess;
					}
					else
					{
						_requestedStats = true;
						return;
					}
				}

				if (_statsValid)
				{
					// lastCallback adds up frame time; callbacks are pumped once more than five
					// seconds have built up, and then the count starts again.
					if (lastCallback > 5f)
					{
						SteamAPI.RunCallbacks();
						lastCallback = 0f;
					}

					lastCallback += Time.deltaTime;

					// Store stats in the Steam database if necessary
					if (_storeStats)
					{
						bool bSuccess = SteamUserStats.StoreStats();
						// If this failed, we never sent anything to the server, try
						// again later.
						_storeStats = !bSuccess;
					}
				}
			}
		}

		private static void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
		{
			// The found flag and the failure flag are only logged; the handle is stored either
			// way.
			Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
			// Stored at the index the find was issued for.
			_currentLeaderboards[_fetchedLeaderboards] = pCallback.m_hSteamLeaderboard;
			// Set on any find result, so uploads can start once the first leaderboard is known.
			_initializedLeaderboards = true;
		}

		private static void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure)
		{
			Debug.Log("STEAM LEADERBOARDS: failure - " + failure + " Completed - " + pCallback.m_bSuccess + " NewScore: " + pCallback.m_nGlobalRankNew + " Score "+ pCallback.m_nScore + " HasChanged - " + pCallback.m_bScoreChanged);
		}

		private void OnUserStatsReceived(UserStatsReceived_t pCallback)
		{
			// we may get callbacks for other games' stats arriving, ignore them
			if ((ulong)_gameId == pCallback.m_nGameID)
			{
				// Only an OK result marks the stats valid. A failure is just logged, and Update
				// does not ask again because _requestedStats is already true.
				if (EResult.k_EResultOK == pCallback.m_eResult)
				{
					Debug.Log("Received stats and achievements from Steam\n");
					_statsValid = true;
				}
				else
				{
					Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
				}
			}
		}

		private void OnUserStatsStored(UserStatsStored_t pCallback)
		{
			// we may get callbacks for other games' stats arriving, ignore them
			if ((ulong)_gameId == pCallback.m_nGameID)
			{
				if (EResult.k_EResultOK == pCallback.m_eResult)
				{
					Debug.Log("StoreStats - success");
				}
				else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
				{
					Debug.Log("StoreStats - some failed to validate");
					// One or more stats we set broke a constraint. They've been reverted,
					// and we should re-iterate the values now to keep in sync.
					UserStatsReceived_t callback;
					// Running the received handler with an OK result built for this game sets
					// _statsValid again.
					callback = new UserStatsReceived_t();
					callback.m_eResult = EResult.k_EResultOK;
					callback.m_nGameID = (ulong)_gameId;
					OnUserStatsReceived(callback);
				}
				else
				{
					Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
				}
			}
		}

		//-----------------------------------------------------------------------------
		// Purpose: Our achievement stats have been stored
		//-----------------------------------------------------------------------------
		private void OnAchievementStored(UserAchievementStored_t pCallback)
		{
			// we may get callbacks for other games' stats arriving, ignore them
			if ((ulong)_gameId == pCallback.m_nGameID)
			{
				// A max progress of zero is treated as a full unlock; any other value is logged as
				// progress toward the achievement.
				if (0 == pCallback.m_nMaxProgress)
				{
					Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
				}
				else
				{
					Debug.Log("Achievement '" + pCallback.m_rgchAchievementName +
									  "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
				}
			}
		}

		public override void ResetStatsAndAchievements()
		{
			// The true argument clears achievements as well as stats on Steam; the base class then
			// resets its own records.
			SteamUserStats.ResetAllStats(true);
			base.ResetStatsAndAchievements();
		}
	}
}
