/*
 * Completes when no entry of forWho is alive outside the local player's cult, and can optionally
 * write a kill counter to the panel.
 */
using System.Linq;
using Cult;
using UnityEngine;

namespace Cult
{
	public class KillPeopleQuest : Quest
	{

		public bool killCounter;
		public bool neededAmount = true;
		public int amountToKill = 3;
		void Start()
		{
			base.Start();
			if ( questObject != null && !questObjects.Contains(questObject))
			{
				questObjects.Add(questObject);
			}
		}

		public override bool IsRealized()
		{
			bool allKilled = true;
			// Null, dead and converted entries all count. For example, five entries with two
			// living enemies give 3.
			int peopleKilled = 0;
			for (int i = 0; i < forWho.Length; i++)
			{
				if (forWho[i] != null && !forWho[i].IsDead() && forWho[i].Cult != CGC.i.PlayersControler.localPlayer.Cult)
				{
					allKilled = false;
				}
				else
				{
					peopleKilled++;
				}
			}

			if (killCounter)
			{
				// With neededAmount set, the text reads like "3 / 3"; otherwise it shows only the
				// count.
				if (neededAmount)
				{
					myQuestPanel.timerText.text = peopleKilled + " / " + amountToKill;
				}
				else
				{
					myQuestPanel.timerText.text = peopleKilled.ToString();
				}
			}
			
			return allKilled;
		}
	}
}
