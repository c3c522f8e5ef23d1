/*
 * Base quest with a type, a difficulty and a target value for each difficulty, identified by a
 * generated id. SetQuestDifficultyAndGenerateVariables stores the difficulty, then generates
 * variables, then builds questID, so the id is built from values already set. Equals compares
 * questID and also requires the same runtime type, while == and != compare questID alone.
 */
using UnityEngine;

namespace RentaTro.Quests
{
	public abstract class Quest : MonoBehaviour
	{
		public enum Difficulty { BASIC, MEDIUM, HARD };

		internal string questID;
		public string questName;
		[SerializeField]
		protected string templateDescription;
		internal string description;
		public QuestType questType;
		internal Difficulty difficulty;
		internal bool isDailyQuest;
		public int basicValue;
		public int mediumValue;
		public int hardValue;

		public virtual void InitializeQuest()
		{

		}

		public void SetQuestDifficultyAndGenerateVariables(Difficulty diff)
		{
			difficulty = diff;
			GenerateQuestVariables();
			GenerateQuestId();
		}

		protected virtual void GenerateQuestId()
		{
			questID = questType + "_" + difficulty;
		}

		protected virtual void GenerateQuestVariables()
		{
		}

		public virtual int DifficultyConditions(Difficulty diff)
		{
			// Any difficulty value outside the three cases gives 0. Example: MEDIUM with
			// mediumValue 20 gives 20.
			int wartosc = 0;
			switch (diff)
			{
				case Difficulty.BASIC:
					wartosc = basicValue;
					break;
				case Difficulty.MEDIUM:
					wartosc = mediumValue;
					break;
				case Difficulty.HARD:
					wartosc = hardValue;
					break;
			}

			return wartosc;
		}

		public virtual bool IsAppropriate(Difficulty diff)
		{
			return true;
		}

		public virtual bool IsCompleted(int value)
		{
			// Complete once value reaches the target; for example, HARD with hardValue 50 is
			// complete at 50 or more.
			return value >= DifficultyConditions(difficulty);
		}

		public virtual int GetQuestValue()
		{
			return DifficultyConditions(difficulty);
		}

		public virtual void ResetQuestProgress()
		{
		}

		#region Operators

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (GetType() != obj.GetType())
				return false;

			Quest mq = (Quest)obj;

			return this.questID == mq.questID;
		}

		public override int GetHashCode()
		{
			// Throws if questID is still null, that is, before the id has been generated.
			return questID.GetHashCode();
		}

		public static bool operator ==(Quest mq1, Quest mq2)
		{
			// ReferenceEquals is used because == here would call this operator again. For Quest
			// operands this overload takes the place of UnityEngine.Object's equality check.
			bool is1Null = ReferenceEquals(mq1, null),
				is2Null = ReferenceEquals(mq2, null);

			if (is1Null && is2Null)
				return true;

			if (is1Null || is2Null)
				return false;

			return mq1.questID == mq2.questID;
		}

		public static bool operator !=(Quest mq1, Quest mq2)
		{
			return !(mq1 == mq2);
		}
		#endregion
	}
}
