/*
 * Scene-wide hub reachable through the static instance, holding one reference to each backend
 * manager plus shop and reward tuning values. Start picks the achievements backend from
 * achievementsSdk, turns it on and initializes it, then initializes the other managers in a fixed
 * order. Analytics comes last, so its player-id lookup finds the chosen achievements backend.
 * HasConnection starts at most one background web request and reports the stored result.
 */
using RentaTro.AchievementsAndLeaderboards;
using RentaTro.Ads;
using RentaTro.Analytics;
using RentaTro.IAPs;
using RentaTro.Notifications;
using RentaTro.Quests;
using RentaTro.SocialMedia;
using System.Collections;
using UnityEngine;

namespace RentaTro
{
	public class RentaTroManager : MonoBehaviour
	{
		public enum EAchievementsSdk { Blank, Steam, Gog}

		public EAchievementsSdk achievementsSdk;
		public DRADEVOGameManager gameManager;

		public string configurationDescritpion;

		public string compilerConstances;

		[HideInInspector]
		public AchievementsAndLeaderboardsManager achievements;
		public AchievementsAndLeaderboardsManager blankAchievements;
		public AchievementsAndLeaderboardsManager steamAchievements;
		public AchievementsAndLeaderboardsManager gogAchievements;

		public AdsManager adsManager;
		public AnalyticsManager analyticsManager;
		public IAPsManager iAPsManager;
		public NotificationsManager notyficationManager;
		public QuestsManager questsManager;
		public SocialMediaManager socialMediaManager;
		
		public bool startGameImidiately;
		public bool isVR;

		public string[] languages = { "en", "pl", "ch", "ru", "es" };

		/// <summary>
		/// Set by the first Awake; a later manager leaves it unchanged and is not destroyed.
		/// </summary>
		public static RentaTroManager instance = null;

		//Is there active connection to the Internet
		public static int isHaveingConnection = 0;

		//Is RentaTroManager currently checking connection
		private Coroutine _checkingConnection;

		public bool enableSaveMeFunctionality;

		public float chestCristalsProbability;
		public float chestCristalslowJackpotProbability;
		public float chestCristalsHighJackpotProbability;
		public float kyainteRewardsMultiplier;

		public int highJackpotPrice;
		public int lowJackpotPrice;

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		public void Start()
		{
			SetAchievementsSdk();
			// The chosen backend's GameObject is turned on before Initialize, so Unity messages
			// such as Update run on it.
			achievements.gameObject.SetActive(true);
			achievements.Initialize();
			adsManager.Initialize();
			iAPsManager.Initialize();
			socialMediaManager.Initialize();
			questsManager.Initialize();
			notyficationManager.Initialize();
			analyticsManager.gameObject.SetActive(true);
			analyticsManager.Initialize();
		}

		private void SetAchievementsSdk()
		{
			// Any value other than Steam or Gog, including Blank, uses blankAchievements.
			if (achievementsSdk == EAchievementsSdk.Steam)
			{
				achievements = steamAchievements;
			}
			else if (achievementsSdk == EAchievementsSdk.Gog)
			{
			    achievements = gogAchievements;
			}
			else
			{
				achievements = blankAchievements;
			}
		}

		private IEnumerator CheckInternetConnection()
		{
			WWW www = new WWW("http://google.com");
			yield return www;
			// Stores 2 after a failed request and 1 after success; 0 means no check has finished
			// yet.
			if (www.error != null)
			{
				isHaveingConnection = 2;
			}
			else
			{
				isHaveingConnection = 1;
			}
		}

		public bool HasConnection()
		{
			// At most one check ever starts, because _checkingConnection is never cleared; the
			// method returns false until the request finishes with success.
			if (isHaveingConnection == 0
				&& _checkingConnection == null)
			{
				_checkingConnection = StartCoroutine(CheckInternetConnection());
			}

			return isHaveingConnection == 1;
		}
	}
}
