/*
 * Base class for platform achievement and leaderboard backends. The owner fills the achievement,
 * stat, stat-threshold and log-exception maps through the Add methods, and each call replaces the
 * previous map. Subclasses override the virtual hooks, most of which are empty here. Unlock here
 * only reports an analytics event, so overrides call it after a real unlock, and quitting the
 * application stores stats. BlankAchievements empties Initialize, PublishScore and Unlock, so it
 * neither unlocks nor logs.
 */
using System;
using System.Collections.Generic;
using RentaTro.Analytics;
using UnityEngine;

namespace RentaTro.AchievementsAndLeaderboards
{
    /// <summary>
    /// GogAchievements uses this to unlock Achievement once the related stat reaches RequiredValue.
    /// </summary>
    public class StatsAchievement
    {
        public StatsAchievement(EAchievement achievement, int requiredValue)
        {
            Achievement = achievement;
            RequiredValue = requiredValue;
        }

        public EAchievement Achievement { get; }

        public int RequiredValue { get; }
    }

    public class AchievementsAndLeaderboardsManager : ExtensionManager
    {
        public enum LeaderboardType
        {
            Normal,
            Timed
        }

        protected Dictionary<EAchievement, string> _achievements;
        protected HashSet<EAchievement> _alreadyUnlockedLogExceptions;
        protected Dictionary<EStats,string> _stats;
        protected Dictionary<EStats, StatsAchievement[]> _statsAchievements;

        [SerializeField] protected string[] _leaderboardNames;
        protected bool AnyLeaderboard => !_leaderboardNames.IsNullOrEmpty();

        /// <summary>
        /// Fallback id, used by GogAchievements when GOG Galaxy is not initialized.
        /// </summary>
        public virtual string PlayerId => "UnknownPlayerId";

        protected float lastCallback;
        public bool googlePlayBusy = false;
        protected bool added = false;
        protected bool authenticated = false;

        protected String status;
        private AnalyticsManager _analyticsManager;

        /// <summary>
        /// Resolved from RentaTroManager.instance on first access and cached.
        /// </summary>
        protected AnalyticsManager AnalyticsManager
        {
            get
            {
                if (_analyticsManager == null)
                {
                    _analyticsManager = RentaTroManager.instance.analyticsManager;
                }

                return _analyticsManager;
            }
        }

        public bool isInitialized;

        public override void Initialize()
        {
        }

        public virtual void PublishScore(int val, LeaderboardType leaderboard = LeaderboardType.Normal)
        {
        }

        public virtual void Unlock(EAchievement toUnlock)
        {
            // Only an analytics event; subclasses call this after setting the achievement on their
            // platform.
            AnalyticsManager.DoLog("Achievement_Unlocked", toUnlock.ToString());
        }

        protected virtual void AchievementAlreadyUnlocked(EAchievement alreadyUnlocked)
        {
            // AddAlreadyUnlockedLogExceptions must have supplied the set first; achievements in it
            // are not reported.
            if (!_alreadyUnlockedLogExceptions.Contains(alreadyUnlocked))
            {
                AnalyticsManager.DoLog("Achievement_Already_Unlocked", alreadyUnlocked.ToString());
            }
        }


        public virtual void IncrementStats(EStats stats, int value = 1)
        {
        }

        public void AddAchievements(Dictionary<EAchievement, string> achievements)
        {
            // The caller's dictionary reference is kept as is, so later changes the caller makes
            // to it are seen here.
            _achievements = achievements;
        }

        public void AddStats(Dictionary<EStats, string> stats)
        {
            _stats = stats;
        }

        public void AddStatsDependentAchievements(Dictionary<EStats, StatsAchievement[]> statsAchievements)
        {
            _statsAchievements = statsAchievements;
        }

        public void AddAlreadyUnlockedLogExceptions(HashSet<EAchievement> alreadyUnlockedLogsExceptions)
        {
            _alreadyUnlockedLogExceptions = alreadyUnlockedLogsExceptions;
        }

        protected virtual int GetStat(EStats stat)
        {
            // The base reports 0 for every stat.
            return 0;
        }

        public virtual void StoreStats()
        {
        }

        public virtual void ResetStatsAndAchievements()
        {
            Debug.Log("Sent reset achievements request");
        }

        protected void OnApplicationQuit()
        {
            // Stats are flushed once more on quit through whichever StoreStats override is active.
            StoreStats();
        }
    }

    public class BlankAchievements : AchievementsAndLeaderboardsManager
    {
        public override void Initialize()
        {
        }

        public override void PublishScore(int val, LeaderboardType leaderboard = LeaderboardType.Normal)
        {
        }

        public override void Unlock(EAchievement toUnlock)
        {
        }
    }
}
