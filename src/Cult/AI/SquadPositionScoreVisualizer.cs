/*
 * Apex AI visualizer for the SetSquadMoveTargetToBestCell action, which scores every cell of the
 * computer player's map grid. Each cell's score appears as a label at the cell's center, colored
 * by sign, and as a gizmo sphere of radius 5, colored by where the score falls between the lowest
 * and highest. GetOptions requires a NonHumanPlayerContext and throws on any other context.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.AI.Visualization;
using UnityEngine;

namespace Cult.AI
{
    public class SquadPositionScoreVisualizer : ActionWithOptionsVisualizerComponent<SetSquadMoveTargetToBestCell,
        MapGridCell>
    {
        protected override IList<MapGridCell> GetOptions(IAIContext context)
        {
            NonHumanPlayerContext nText = (NonHumanPlayerContext) context;
            return nText.ComputerPlayer.mapGrid.cells;
        }

        // note that you can draw in whatever space you want. This just visualizes the world position of the options.
        protected override void DrawGUI(IList<ScoredOption<MapGridCell>> data)
        {
            if (CGC.i.mainCamera == null)
                return;
            foreach (var scoredTarget in data)
            {
                var score = scoredTarget.score;
                Vector3 guiPos = CGC.i.mainCamera.WorldToScreenPoint(scoredTarget.option.center);
                // WorldToScreenPoint measures Y from the bottom and GUI rectangles from the top,
                // hence the flip before placing the label.
                guiPos.y = Screen.height - guiPos.y;

                // Negative scores are red, exactly zero is black and positive is green; the label
                // text is rounded to a whole number.
                if (score < 0)
                {
                    GUI.color = Color.red;
                }
                else if (score == 0)
                {
                    GUI.color = Color.black;
                }
                else
                {
                    GUI.color = Color.green;
                }

                GUIContent content = new GUIContent(score.ToString("F0"));
                Vector2 size = new GUIStyle(GUI.skin.label).CalcSize(content);

                GUI.Label(new Rect(guiPos.x, guiPos.y, size.x, size.y), content);
            }
        }

        // again, we can draw this in whatever space you want. This just visualizes the world position of the options.
        protected override void DrawGizmos(IList<ScoredOption<MapGridCell>> data)
        {
            // Starting max at 0 means an all-negative set has a range ending at 0, so none of its
            // cells is blue.
            var maxScore = 0f;
            var minScore = float.PositiveInfinity;
            foreach (var scoredTarget in data)
            {
                var score = scoredTarget.score;
                if (score > maxScore)
                {
                    maxScore = score;
                }

                if (score < minScore)
                {
                    minScore = score;
                }
            }

            var diffScore = maxScore - minScore;

            foreach (var scoredTarget in data)
            {
                Vector3 targetPos = scoredTarget.option.center;
                var score = scoredTarget.score;
                var normScore = score - minScore;
                Gizmos.color = GetColor(normScore, diffScore);
                Gizmos.DrawSphere(targetPos, 5f);
            }
        }

        /// <summary>
        /// normScore is the distance above the minimum: with scores 2, 7, 10 the range is 8, so 10
        /// is blue, 7 (5 &gt; 4) green and 2 red.
        /// </summary>
        private Color GetColor(float normScore, float diffScore)
        {
            if (normScore == diffScore)
                return Color.blue;
            if (normScore > diffScore / 2f)
                return Color.green;
            else
            {
                return Color.red;
            }
        }
    }
}
