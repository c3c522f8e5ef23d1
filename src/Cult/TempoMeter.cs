/*
 * Debug overlay that counts key presses per time window and draws the history as bars scaled to
 * the busiest window. Start disables it unless showTempoMeter is on, and reads the window length.
 * Update closes a window once more than tempoInterval seconds have passed, storing its count.
 * OnGUI draws the bars and offers a reset and an editable interval.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public class TempoMeter : MonoBehaviour
	{
		private float maxTempo;
		private float currentTempoSum;
		private float lastTempoReset;
		private float tempoInterval;

		private List<float> tempoSums = new List<float>();
		
		private void Start() {
			if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.showTempoMeter) {
				enabled = false;
			}
			
			tempoInterval = GameFlowController.i.GameMechanicsParameters.timePeriods.tempoMeterInterval;
		}

		void Update() {
			if (Input.anyKeyDown) {
				currentTempoSum++;
			}
			if (CGC.time - lastTempoReset > tempoInterval) {
				if(maxTempo < currentTempoSum) {
					maxTempo = currentTempoSum;
				}
				tempoSums.Add(currentTempoSum);
				currentTempoSum = 0f;
				lastTempoReset = CGC.time;
			}
		}

		void OnGUI() {
			GUI.Box(new Rect(0, 0, 1720, 100), GameFlowController.i.PrefabsManager.Sprites.whiteSquare.texture);
			for(int i = 0; i < tempoSums.Count; i++) {
				GUI.color = Color.white;
				GUI.backgroundColor = Color.white;
				// The bar height is 100 × sum / max, drawn up from y 100. Example: max 8 and sum 2
				// give a bar 25 high starting at y 75.
				GUI.Box(new Rect(i * 10, 100 - 100 * (tempoSums[i] / maxTempo), 10, 100 * (tempoSums[i] / maxTempo)), GameFlowController.i.PrefabsManager.Sprites.whiteSquare.texture);
			}
			if(GUI.Button(new Rect(0,120,100,30), "Reset Tempo")) {
				currentTempoSum = 0f;
				lastTempoReset = CGC.time;
				tempoSums.Clear();
				maxTempo = 0f;
			}
			
			float newTempoInterval;
			// The field shows tempoInterval each frame, and only text that parses as a float
			// replaces it.
			if (float.TryParse(GUI.TextField(new Rect(120, 120, 100, 30), "" + tempoInterval), out newTempoInterval)) {
				tempoInterval = newTempoInterval;
			}
		}
	}
}
