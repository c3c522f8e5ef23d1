/*
 * Pairs a fixed id with a mutable score, so a named field and a dictionary entry can share one
 * object.
 */
using UnityEngine;

namespace Cult.AI
{
    public class ScoreWrapper<TId>
    {
        public TId Id { get; }
        public float score;

        public ScoreWrapper(TId id)
        {
            Id = id;
        }

    }
}
