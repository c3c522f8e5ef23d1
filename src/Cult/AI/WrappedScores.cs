/*
 * Keeps a score for each id, each clamped between 0 and MAX_SCORE, where a change to one score is
 * balanced against the others. InternalAddScore first clamps the target score and works out how
 * much was really applied. It then hands that amount to MathHelper.SplitIntoSources along with a
 * filter and a per-wrapper callback, so it is taken from or given to the other ids. Each callback
 * returns the part a single wrapper could not absorb.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult.AI
{
	public class WrappedScores<TId> where TId : IConvertible
	{
		protected Dictionary<TId, ScoreWrapper<TId>> _scores;

		private const float MAX_SCORE = 100f; // max value of a single scenario score

		public WrappedScores()
		{
		}

		public float this[TId scenario] => _scores[scenario].score;

		protected void InternalAddScore(TId id, float score)
		{
			var wrapper = _scores[id];
			float scoreAfterAdd = wrapper.score + score;
			// Example: score 90 plus 20 gives 110, so only 10 counts as applied and the wrapper is
			// set to 100.
			if (scoreAfterAdd > MAX_SCORE)
			{
				score -= (scoreAfterAdd - MAX_SCORE);
				scoreAfterAdd = MAX_SCORE;
			}
			else if (scoreAfterAdd < float.Epsilon)
			{
				// Example: score 5 plus -8 gives -3, so the applied amount becomes -5 and the
				// wrapper is set to 0.
				score -= scoreAfterAdd;
				scoreAfterAdd = 0;
			}

			wrapper.score = scoreAfterAdd;

			var values = _scores.Values;
			Func<ScoreWrapper<TId>, float, float> func;
			Func<ScoreWrapper<TId>, bool> isValid;
			// A positive applied amount is taken from the other ids; a negative one is flipped to
			// positive and given to them.
			if (score > 0) // removing from other scenarios
			{
				func = SubtractFromValue;
				isValid = IsWrapperValidForSubtract(id);
			}
			else // adding to other scenarios
			{
				score *= -1;
				func = AddToValue;
				isValid = IsWrapperValidForAdd(id);
			}

			MathHelper.SplitIntoSources(values, isValid, func, score);
		}

		private float SubtractFromValue(ScoreWrapper<TId> wrapper, float scoreToSubtract)
		{
			// Returns what this wrapper cannot cover: with a score of 3 and a request of 5, it
			// returns 2 and leaves the score at 0.
			float scoreToReturn = Mathf.Max(scoreToSubtract - wrapper.score, 0);
			wrapper.score -= scoreToSubtract - scoreToReturn;
			return scoreToReturn;
		}

		private float AddToValue(ScoreWrapper<TId> wrapper, float scoreToAdd)
		{
			// Returns the overflow above MAX_SCORE: 95 plus 10 sets the score to 100 and returns
			// 5.
			float scoreTotal = wrapper.score + scoreToAdd;
			float scoreClamped = Mathf.Min(scoreTotal, MAX_SCORE);
			wrapper.score = scoreClamped;
			return scoreTotal - scoreClamped;
		}

		private static Func<ScoreWrapper<TId>, bool> IsWrapperValidForSubtract(TId scenarioType)
		{
			// Leaves out the id being changed and any wrapper that is already empty.
			return wrapper => !scenarioType.Equals(wrapper.Id) && wrapper.score > float.Epsilon;
		}

		private static Func<ScoreWrapper<TId>, bool> IsWrapperValidForAdd(TId scenarioType)
		{
			// Leaves out the id being changed and any wrapper that is already full.
			return wrapper => !scenarioType.Equals(wrapper.Id) && wrapper.score < MAX_SCORE;
		}
	}
}
