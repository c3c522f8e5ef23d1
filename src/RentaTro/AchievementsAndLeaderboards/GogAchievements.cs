/*
 * Implements achievements and stats on the GOG Galaxy SDK. Initialize signs in once
 * GogGalaxyManager reports the SDK ready. On auth success, OnSignInSucceeded keeps the user's id
 * and creates StatsAndAchievements, which requests the user's data; its retrieve listener sets
 * Retrieved when the reply comes. Unlocks, increments and stores first check IsSignedIn, and the
 * inner wrapper also skips reads and writes until the data is retrieved. Stat increments can
 * unlock threshold achievements from _statsAchievements, and OnDestroy disposes both listeners.
 */
using System;
using Galaxy.Api;
using UnityEngine;

namespace RentaTro.AchievementsAndLeaderboards
{
    public class GogAchievements : AchievementsAndLeaderboardsManager
    {
        private GalaxyID _galaxyId;
        private AuthenticationListener _authenticationListener;
        private StatsAndAchievements _statsAndAchievements;

        /// <summary>
        /// For example, SDK not initialized gives "GOG_UnknownPlayerId", initialized but not yet
        /// signed in gives "GOG_Unsigned", and after sign-in it is "GOG_" followed by the Galaxy
        /// id.
        /// </summary>
        public override string PlayerId => $"GOG_{(GogGalaxyManager.IsInitialized() ? _galaxyId != null ? _galaxyId.ToString() : "Unsigned" : base.PlayerId)}";
        /// <summary>
        /// The &amp;&amp; short-circuits, so User() is called only after the SDK reports it is
        /// initialized.
        /// </summary>
        private bool IsSignedIn => GogGalaxyManager.IsInitialized() && GalaxyInstance.User().SignedIn();

        public override void Initialize()
        {
            base.Initialize();
            if (GogGalaxyManager.IsInitialized())
            {
                // Created once and reused if Initialize runs again.
                if (_authenticationListener == null)
                {
                    _authenticationListener = new AuthenticationListener(OnSignInSucceeded);
                }

                SignIn();
            }
        }

        private void OnSignInSucceeded()
        {
            _galaxyId = GalaxyInstance.User().GetGalaxyID();
            // Created only here, so _statsAndAchievements stays null until sign-in succeeds.
            _statsAndAchievements = new StatsAndAchievements();
            Debug.Log($"GOG: Successfully signed in with id: {_galaxyId}");
        }

        private void SignIn()
        {
            try
            {
                GalaxyInstance.User().SignIn();
            }
            catch (GalaxyInstance.Error e)
            {
                // A failed sign-in is only logged; nothing here retries it.
                Debug.Log(string.Format("SignIn failed for reason {0}", (object) e));
            }
        }

        public override void StoreStats()
        {
            if (IsSignedIn)
            {
                _statsAndAchievements.StoreStats();
                base.StoreStats();
            }
        }

        public override void Unlock(EAchievement toUnlock)
        {
            InternalUnlock(toUnlock, true);
        }

        private void InternalUnlock(EAchievement toUnlock, bool logIfAlreadyUnlocked)
        {
            // Achievements with no id in _achievements are skipped without any log.
            if (IsSignedIn && _achievements.TryGetValue(toUnlock, out var achievementId))
            {
                try
                {
                    // Before the user's data is retrieved this returns false, so SetAchievement is
                    // still attempted.
                    var alreadyUnlocked = _statsAndAchievements.IsAchievementAlreadyUnlocked(achievementId);
                    if (!alreadyUnlocked)
                    {
                        _statsAndAchievements.SetAchievement(achievementId);
                        // The analytics event is logged only for achievements that were not
                        // already unlocked.
                        base.Unlock(toUnlock);
                    }
                    else if (logIfAlreadyUnlocked)
                    {
                        // Threshold unlocks pass false, so repeated stat increments don't log
                        // achievements that were already earned.
                        AchievementAlreadyUnlocked(toUnlock);
                    }
                }
                catch (Exception)
                {
                    // SDK errors are logged with the achievement id and not rethrown.
                    Debug.LogError($"Problem with unlocking achievement: {achievementId}");
                }
            }
        }

        public override void IncrementStats(EStats statType, int value = 1)
        {
            // Zero or negative increments are ignored.
            if (value > 0 && IsSignedIn && _stats.TryGetValue(statType, out var statId))
            {
                try
                {
                    // GetStat returns false until the data is retrieved; the increment is then
                    // dropped, not queued.
                    if (_statsAndAchievements.GetStat(statId, out var oldStatValue))
                    {
                        // For example, a stored 7 plus value 3 writes 10, then every threshold
                        // with RequiredValue of 10 or less is unlocked.
                        var newStatValue = oldStatValue + value;
                        _statsAndAchievements.SetStat(statId, newStatValue);
                        UnlockStatsAchievements(statType, newStatValue);
                        base.IncrementStats(statType, value);
                    }
                }
                catch (Exception)
                {
                    Debug.LogError($"Problem with incrementing stat: {statId}");
                }
            }
        }

        private void UnlockStatsAchievements(EStats statType, int newStatValue)
        {
            // Every stat in _stats needs an entry here; a missing key throws, and IncrementStats'
            // catch logs it.
            var achievements = _statsAchievements[statType];
            foreach (var statsAchievement in achievements)
            {
                if (newStatValue >= statsAchievement.RequiredValue)
                {
                    InternalUnlock(statsAchievement.Achievement, false);
                }           
            }
        }

        public override void ResetStatsAndAchievements()
        {
            // Sign-in must have succeeded, because _statsAndAchievements is created only then.
            _statsAndAchievements.Reset();
            base.ResetStatsAndAchievements();
        }

        protected void OnDestroy()
        {
            if (_authenticationListener != null)
            {
                _authenticationListener.Dispose();
            }

            if (_statsAndAchievements != null)
            {
                _statsAndAchievements.Deconstruct();
            }
        }


        /// <summary>
        /// Wraps GalaxyInstance.Stats(); constructing it sends the retrieve request, and its reads
        /// and writes wait for the reply.
        /// </summary>
        private class StatsAndAchievements
        {
            private UserStatsAndAchievementsRetrieveListener _achievementRetrieveListener;

            private bool IsDataSynchronized => _achievementRetrieveListener.Retrieved;

            public StatsAndAchievements()
            {
                _achievementRetrieveListener = new UserStatsAndAchievementsRetrieveListener();
                RequestStatsAndAchievements();
            }

            private void RequestStatsAndAchievements()
            {
                try
                {
                    var stats = GalaxyInstance.Stats();
                    stats.RequestUserStatsAndAchievements();
                }
                catch (GalaxyInstance.Error e)
                {
                    Debug.LogWarning($"Achievements definitions could not be retrived for reason: {e}");
                }
            }

            public void Deconstruct()
            {
                if (_achievementRetrieveListener != null)
                {
                    _achievementRetrieveListener.Dispose();
                }
            }

            public bool IsAchievementAlreadyUnlocked(string achievementId)
            {
                var isUnlocked = false;
                if (IsDataSynchronized)
                {
                    uint unlockTime = 0;
                    var stats = GalaxyInstance.Stats();
                    // isUnlocked is filled by ref; the unlock time is read and discarded.
                    stats.GetAchievement(achievementId, ref isUnlocked, ref unlockTime);
                }       

                return isUnlocked;
            }

            public void SetAchievement(string achievementId)
            {
                var stats = GalaxyInstance.Stats();
                stats.SetAchievement(achievementId);
                // Stored at once, so a new achievement is saved without waiting for StoreStats.
                stats.StoreStatsAndAchievements();
            }

            public bool GetStat(string statId, out int statValue)
            {
                var isSynchronized = IsDataSynchronized;
                statValue = 0;
                if (isSynchronized)
                {
                    var stats = GalaxyInstance.Stats();
                    statValue = stats.GetStatInt(statId);
                }
                return isSynchronized;
            }

            public void SetStat(string statId, int newStatValue)
            {
                if (IsDataSynchronized)
                {
                    var stats = GalaxyInstance.Stats();
                    // Before retrieval, writes are skipped without any log.
                    stats.SetStatInt(statId, newStatValue);
                }
            }
        
            public void StoreStats()
            {
                if (IsDataSynchronized)
                {
                    var stats = GalaxyInstance.Stats();
                    stats.StoreStatsAndAchievements();
                }
            }

            public void Reset()
            {
                if (IsDataSynchronized)
                {
                    var stats = GalaxyInstance.Stats();
                    stats.ResetStatsAndAchievements();
                }
            }
        }

        /// <summary>
        /// Auth success goes to the callback; failure and loss are only logged, so no id or stats
        /// wrapper is created.
        /// </summary>
        public class AuthenticationListener : GlobalAuthListener
        {
            private readonly Action _onAuthSuccess;

            public AuthenticationListener(Action onSignInSucceeded)
            {
                _onAuthSuccess = onSignInSucceeded;
            }

            public override void OnAuthSuccess()
            {
                if (_onAuthSuccess != null)
                    _onAuthSuccess();
            }

            public override void OnAuthFailure(IAuthListener.FailureReason failureReason)
            {
                Debug.LogWarning($"GOG: Failed to sign in for reason {failureReason}");
            }

            public override void OnAuthLost()
            {
                Debug.LogWarning($"GOG: Authorization lost");
            }
        }

        /// <summary>
        /// Retrieved gates every StatsAndAchievements read and write, and a failed retrieval sets
        /// it back to false.
        /// </summary>
        private class UserStatsAndAchievementsRetrieveListener : GlobalUserStatsAndAchievementsRetrieveListener
        {
            public UserStatsAndAchievementsRetrieveListener()
            {
                
            }

            public bool Retrieved { get; private set; }

            public override void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID)
            {
                Retrieved = true;
                Debug.Log($"User {userID} stats and achievements retrieved");
            }

            public override void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, IUserStatsAndAchievementsRetrieveListener.FailureReason failureReason)
            {
                Retrieved = false;
                Debug.LogWarning($"User {userID} stats and achievements could not be retrieved, for reason {failureReason}");
            }
        }
    }
}
