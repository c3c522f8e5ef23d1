/*
 * Fills and shows the end-of-mission summary. ShowWinPanel and ShowLosePanel both go through
 * ShowPanel, which locks the pause state, sets the status and reason texts, fills the stats views
 * for the play mode and records won or lost. Each then plays its voice line, unlocks or locks the
 * continue button and tints the accent graphics. A campaign win also autosaves, and a loss logs
 * its reason to analytics. SetAdditionalDefeatText must run before ShowLosePanel for a unit name
 * to prefix the reason.
 */
using System;
using RentaTro;
using UnityEngine;
using UnityEngine.UI;

namespace Cult {
	/// <summary>
	/// controls summary screen after mission
	/// uses StatsPanel
	/// </summary>
	public class LevelSummaryPanelController : MonoBehaviour {
		[SerializeField] Graphic[] _colorChangingGraphics;

		[SerializeField] Button _missionsButton;
		[SerializeField] Button _continueButton;
		[SerializeField] Button _skirmishLobbyButton;

		[SerializeField] Text _gameStatusText;
		[SerializeField] Text _label;

		/// <summary>
		/// These fields are translation keys, resolved through the translation tool when the panel
		/// is shown.
		/// </summary>
		[Header("Translation texts")]
		[SerializeField] string victory;
		[SerializeField] string defeat;
		[SerializeField] string labelWin;
		[SerializeField] string labelStoryUnitDied;
		[SerializeField] string labelFalinEscaped;
		[SerializeField] string labelSanctuaryDestroyed;

		[SerializeField] SummaryPlayerStatsView _playerStatsView;
		[SerializeField] SummaryPlayerStatsView _enemyStatsView;
		[SerializeField] GameObject _difficultyPanel;
		[SerializeField] Text _difficultyText;
		[SerializeField] Text _timeText;

		PlayerStatsHolder _playerStatsHolder;
		string _additionalDefeatText;
		/// <summary>
		/// Resolved from the local player on first access and cached afterwards.
		/// </summary>
		PlayerStatsHolder PlayerStatsHolder {
			get {
				if (_playerStatsHolder == null) {
					_playerStatsHolder = CGC.i.PlayersControler.localPlayer.playerStats;
				}
				return _playerStatsHolder;
			}
		}

		ColorCoding ColorCoding => CGC.i.colorCoding;

		#region public coming from outside
		internal void ShowWinPanel() {
			var label = GameFlowController.i.translationTool.GetText(labelWin);
			ShowPanel(victory, label);
			AudioController.AudioVOVictory();
			ToggleContinueButton(true);
			SetGraphicsColor(ColorCoding.ui.buttonColors.available);
			SaveMissionInfo();
		}

		/// <summary>
		/// Calls Pause, then sets forceBlockUnpausing and clears CanPause so the pause state holds
		/// while the summary is up.
		/// </summary>
		void ShowPanel(string statusKey, string label) {
			CGC.i.uiController.Pause(false);
			CGC.i.escapeMenuStack.forceBlockUnpausing = true;
			CGC.i.uiController.CanPause = false;
			var gameStatusKey = GameFlowController.i.translationTool.GetText(statusKey);
			_gameStatusText.text = $"- {gameStatusKey} -";
			_label.text = label;
			FillPlaymodeDependent();
			SavePlayerStats();
		}

		void FillPlaymodeDependent() {
			var localPlayer = CGC.i.PlayersControler.localPlayer;
			_playerStatsView.ShowStats(localPlayer);

			// Skirmish shows enemy stats, the AI difficulty and the skirmish lobby button;
			// campaign hides enemy stats and shows the missions and continue buttons.
			var isSkirmish = CGC.i.mapSettings.isSkirmish;

			var isNotSkirmish = !isSkirmish;
			if (isSkirmish) {
				var enemyPlayer = localPlayer.OppositePlayer;
				_enemyStatsView.ShowStats(enemyPlayer);
				var translations = GameFlowController.i.userSettings.SettingsTranslations;
				var difficultyType = (int)enemyPlayer.AiDifficulty.difficulty;
				_difficultyText.text = translations.GetTranslation(ESettingOptionType.Difficulty, difficultyType);
			} else {
				_enemyStatsView.DisableStats();
			}
			_missionsButton.gameObject.SetActive(isNotSkirmish);
			_continueButton.gameObject.SetActive(isNotSkirmish);
			_skirmishLobbyButton.gameObject.SetActive(isSkirmish);
			_difficultyPanel.gameObject.SetActive(isSkirmish);

			// With hours, the minutes are zero-padded through the mm format; without hours, they
			// are not. Example: 3725 s gives "1h 02m", and 125 s gives "2m".
			var time = TimeSpan.FromSeconds(CGC.i.SecondsSinceLevelStarted);
			var hours = time.Hours > 0 ? $"{time.Hours}h " : string.Empty;
			var minutes = time.Hours > 0 ? $"{time:mm}" : $"{time.Minutes}";
			_timeText.text = $"{hours}{minutes}m";
		}

		void SavePlayerStats() {
			// Won when the destroyed HQ relates to the local cult with the ENEMY flag set; masking
			// means other relation flags beside ENEMY do not change the result. Stats are
			// remembered and stored in both cases.
			if ((CGC.i.GameEnder.deadHQ.GetRelation(CGC.i.PlayersControler.localPlayer.Cult) & CultObject.CultRelation.ENEMY) != 0) {
				PlayerStatsHolder.gameStatus = global::Cult.PlayerStatsHolder.GameStatus.WON;
				var achievement = CGC.i.mapSettings.AchievementToUnlock;
				// Only missions that define an achievement unlock one and log completion.
				if(achievement != null) {
					RentaTroManager.instance.achievements.Unlock((EAchievement) achievement);
					RentaTroManager.instance.analyticsManager.DoLog("MissionCompleted", achievement.ToString(), 0);
				}
			} else {
				PlayerStatsHolder.gameStatus = global::Cult.PlayerStatsHolder.GameStatus.LOST;
			}
			PlayerStatsHolder.RememberStats();
			RentaTroManager.instance.achievements.StoreStats();
		}

		void SaveMissionInfo() {
			// Skirmish results are never autosaved.
			if(!CGC.i.mapSettings.isSkirmish) {
				SaveGameManager.Instance.AutoSaveAfterFinishingMission(CGC.i.mapSettings.sceneName);
			}
		}

		internal void ShowLosePanel(EDefeatReason defeatReason) {
			var defeatReasonKey = WhatWasDefeatReason(defeatReason);
			// The prefix stays in the field, so it also applies to later losses until it is
			// replaced.
			var label = $"{_additionalDefeatText}{GameFlowController.i.translationTool.GetText(defeatReasonKey)}";
			ShowPanel(defeat, label);
			AudioController.AudioVODefeat();
			ToggleContinueButton(false);
			SetGraphicsColor(ColorCoding.ui.buttonColors.blocked);
			RentaTroManager.instance.analyticsManager.DoLog("MissionLost", defeatReasonKey, (int)CGC.time);
		}

		/// <summary>
		/// Maps the reason to its translation key; None, or any unlisted value, yields an empty
		/// key.
		/// </summary>
		string WhatWasDefeatReason(EDefeatReason defeatReason) {
			string defeatReasonLabel = string.Empty;
			switch (defeatReason) {
				case EDefeatReason.FalinEscaped: {
						defeatReasonLabel = labelFalinEscaped;
						break;
					}
				case EDefeatReason.StoryUnitDied: {
						defeatReasonLabel = labelStoryUnitDied;
						break;
					}
				case EDefeatReason.SanctuaryDestroyed: {
						defeatReasonLabel = labelSanctuaryDestroyed;
						break;
					}
			}
			return defeatReasonLabel;
		}

		/// <summary>
		/// The color changer follows interactable: it is unlocked when enabled and locked in its
		/// Blocked hover state when disabled.
		/// </summary>
		void ToggleContinueButton(bool enable) {
			_continueButton.interactable = enable;
			if (enable) {
				_continueButton.GetComponent<ButtonColorChanger>().UnlockState();
			} else {
				_continueButton.GetComponent<ButtonColorChanger>().LockState(ButtonColorChanger.EHoverType.Blocked);
			}
		}

		/// <summary>
		/// Only RGB is replaced; each graphic keeps its own alpha.
		/// </summary>
		void SetGraphicsColor(Color color) {
			foreach (var item in _colorChangingGraphics) {
				item.color = new Color(color.r, color.g, color.b, item.color.a);
			}
		}

		/// <summary>
		/// A trailing space is added so the name reads as a prefix to the reason text.
		/// </summary>
		internal void SetAdditionalDefeatText(string unitName) {
			_additionalDefeatText = $"{unitName} ";
		}
		#endregion

		public enum EDefeatReason
		{
			StoryUnitDied, SanctuaryDestroyed, FalinEscaped, None
		}
	}
}
