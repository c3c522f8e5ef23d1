/*
 * Shows a 0–1 slider value on this Text as a rounded percentage: 0.456 gives "46%".
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour
{
	public void UpdateLabel(float value)
	{
		Text valueLabel = GetComponent<Text>();
		if(valueLabel != null)
		{
			valueLabel.text = Mathf.RoundToInt(value * 100) + "%";
		}
	}
}
