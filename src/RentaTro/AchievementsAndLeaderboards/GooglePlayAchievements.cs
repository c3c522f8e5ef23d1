/*
 * Google Play backend in which every override and show method returns at once, so publishing,
 * unlocking and showing do nothing; only OpenGooglePlayAppSite acts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RentaTro.AchievementsAndLeaderboards
{
    public class GooglePlayAchievements : AchievementsAndLeaderboardsManager
    {
        private Dictionary<LeaderboardType, string> _leaderboards;

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void PublishScore(int val, LeaderboardType leaderboard = LeaderboardType.Normal)
        {
            return;
        }

        public override void Unlock(EAchievement toUnlock)
        {
            return;
        }

        public void ShowLeaderboard()
        {
            return;
        }

        public void ShowLeaderboard(LeaderboardType leaderboardType)
        {
            return;
        }

        public void ShowAchievements()
        {
            return;
        }

        public void OpenGooglePlayAppSite()
        {
            // The market scheme plus Application.identifier, the app's package id, opens this
            // app's store listing on Android.
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
}
