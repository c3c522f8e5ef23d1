/*
 * A timed quest that shows the remaining time and the kills made since Start, and finishes once
 * timer reaches timeAmount.
 */
using System;
using System.Linq;
using Cult;
using UnityEngine;

namespace Cult
{
	public class KillEnemiesInTimeQuest : Quest
	{
		private int _killedCounterAtStart;

		void Start()
		{
			base.Start();
			if (questObject != null && !questObjects.Contains(questObject))
			{
				questObjects.Add(questObject);
			}

			if (myQuestPanel != null)
			{
				myQuestPanel.timer.SetActive(true);
			}

			// Baseline so that the displayed count includes only kills made after this quest
			// started.
			_killedCounterAtStart = CGC.i.PlayersControler.localPlayer.playerStats.peopleKilled;
		}

		public override bool IsRealized()
		{
			// For example, timeAmount 150 and timer 30.5 leave 119.5 s, shown as 01:59. Hours
			// aren't shown.
			TimeSpan t = TimeSpan.FromSeconds(timeAmount - timer);
			string answer = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
			var killCount = CGC.i.PlayersControler.localPlayer.playerStats.peopleKilled - _killedCounterAtStart;
			myQuestPanel.timerText.text = string.Format("{0}  ;  [ {1} ]",answer, killCount);
			return timer >= timeAmount;
		}

		/// <summary>
		/// Advances timer only while the quest is activated and story time isn't paused, and
		/// finishes the quest at the deadline before the base update.
		/// </summary>
		internal override void Update()
		{
			if (alreadyActivated || isActivated())
			{
				if (!CGC.i.StoryControler.timePaused)
				{
					timer += Time.deltaTime;
					if (timer >= timeAmount)
					{
						finishQuest(CGC.i.PlayersControler.localPlayer, false, false);
					}
				}
			}
			
			base.Update();
		}

	}
}
