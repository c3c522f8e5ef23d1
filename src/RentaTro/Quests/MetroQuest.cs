/*
 * Quest that adds an int array of types, appends them to the quest id and uses the first one to
 * choose a sprite. InitializeQuest runs the base setup and then InitializeSpriteMaps, an empty
 * virtual that leaves filling the two sprite dictionaries to any override.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace RentaTro.Quests
{
	public class MetroQuest : Quest {

		[SerializeField] protected Dictionary<int, Sprite> typeBasedSprites;
		[SerializeField] protected Dictionary<Difficulty, Sprite> difficultyBasedSprites;
		internal int[] types;

		#region Quest class implementations

		public override void InitializeQuest()
		{
			base.InitializeQuest();
			InitializeSpriteMaps();
		}

		public virtual Sprite GetDifficultyBasedSprite()
		{
			// Throws if the dictionary was never filled or has no entry for this difficulty.
			return difficultyBasedSprites[difficulty];
		}

		public virtual Sprite GetTypeBasedSprite()
		{
			// Throws if types is null or empty, or if the first type has no sprite.
			return typeBasedSprites[types[0]];
		}

		protected override void GenerateQuestId()
		{
			base.GenerateQuestId();
			// Types are added with no separator; types 2 and 5 turn an id ending in "_BASIC" into
			// one ending in "_BASIC2,5".
			questID += GenerateTypesAsString();
		}

		protected string GenerateTypesAsString()
		{
			if (types != null)
			{
				// When types is null, nothing is added to the id.
				return string.Join(",", types.Select(p => p.ToString()).ToArray());
			}

			return string.Empty;
		}
		#endregion

		protected virtual void InitializeSpriteMaps()
		{
		}

		[System.Serializable]
		public class TypeBasedSprite
		{
			public int type;
			public Sprite typeBasedSprite;
		}

		[System.Serializable]
		public class DifficultyBasedSprite
		{
			public Difficulty difficulty;
			public Sprite difficultyBasedSprite;
		}

		[System.Serializable]
		public class TypeDifficultyBasedSprite
		{
			public int type;
			public DifficultyBasedSprite[] difficultyBasedSprite;
		}
	}
}
