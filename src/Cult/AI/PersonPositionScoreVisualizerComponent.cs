/*
 * Apex AI visualizer for the MoveToBestPosition action: it shows the score of each sampled
 * position as an on-screen label and as a colored gizmo sphere. The positions come from the
 * PersonContext, so any other context type makes the cast in GetOptions throw.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using UnityEngine;

namespace Cult.AI {
    public class PersonPositionScoreVisualizerComponent : ActionWithOptionsVisualizerComponent<MoveToBestPosition, Vector3> {

        protected override IList<Vector3> GetOptions(IAIContext context) {
            PersonContext pContext = (PersonContext) context;
            return pContext.sampledPositions;
        }

        protected override void DrawGUI(IList<ScoredOption<Vector3>> data) {
            if (CGC.i.mainCamera == null)
                return;
            foreach (var scoredTarget in data) {
                var score = scoredTarget.score;
                Vector3 guiPos = CGC.i.mainCamera.WorldToScreenPoint(scoredTarget.option);
                // Screen points have their origin at the bottom left while GUI rectangles start at
                // the top left, so Y is flipped.
                guiPos.y = Screen.height - guiPos.y;

                if (score < 0) {
                    GUI.color = Color.red;
                } else if (score == 0) {
                    GUI.color = Color.black;
                } else {
                    GUI.color = Color.green;
                }

                GUIContent content = new GUIContent(score.ToString("F0"));
                Vector2 size = new GUIStyle(GUI.skin.label).CalcSize(content);

                GUI.Label(new Rect(guiPos.x, guiPos.y, size.x, size.y), content);
            }
        }

        protected override void DrawGizmos(IList<ScoredOption<Vector3>> data) {
            // Max starts at 0, so when every score is negative the range reaches up to 0 and no
            // sphere turns blue; an empty list draws nothing.
            var maxScore = 0f;
            var minScore = float.PositiveInfinity;
            foreach (var scoredTarget in data) {
                var score = scoredTarget.score;
                if (score > maxScore) {
                    maxScore = score;
                }
                if (score < minScore) {
                    minScore = score;
                }
            }

            var diffScore = maxScore - minScore;

            foreach (var scoredTarget in data) {
                Vector3 targetPos = scoredTarget.option;
                var score = scoredTarget.score;
                var normScore = score - minScore;
                Gizmos.color = GetColor(normScore, diffScore);
                Gizmos.DrawSphere(targetPos, 0.25f);
            }
        }

        /// <summary>
        /// Example with scores 0, 5, 8: the range is 8, so 8 is blue, 5 (above 4) green and 0 red.
        /// If all scores are equal, each gives 0 == 0 and is blue.
        /// </summary>
        private Color GetColor(float normScore, float diffScore) {
            if (normScore == diffScore)
                return Color.blue;
            if (normScore > diffScore / 2f)
                return Color.green;
            else {
                return Color.red;
            }
        }
    }
}
