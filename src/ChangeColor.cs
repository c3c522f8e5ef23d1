/*
 * Recolors this object through its Renderer's material, or through its Light when there is no
 * Renderer: the channel setters change one channel each and a pointer click picks a random opaque
 * color. With neither component, nothing visible changes.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour
	, UnityEngine.EventSystems.IPointerClickHandler {

	void OnEnable () {
	
	}
	public void SetRed(float value)
	{
		OnValueChanged(value, 0);
	}
	public void SetGreen(float value)
	{
		OnValueChanged(value, 1);
	}
	public void SetBlue(float value)
	{
		OnValueChanged(value, 2);
	}
	/// <summary>
	/// Reads the current color first so the other channels keep their values; channel 0 is red, 1
	/// green, 2 blue, 3 would set alpha, and any other index throws.
	/// </summary>
	public void OnValueChanged(float value, int channel)
	{
		Color col = Color.white;
		if (GetComponent<Renderer>() != null)
		{
			col = GetComponent<Renderer>().material.color;
		}
		else if (GetComponent<Light>() != null)
		{
			col = GetComponent<Light>().color;

		}
		col[channel] = value;
		if (GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material.color = col;
		}
		else if (GetComponent<Light>() != null)
		{
			GetComponent<Light>().color = col;

		}
	}
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData data)
	{
		if (GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value , 1);
		}
		else if (GetComponent<Light>() != null)
		{
			GetComponent<Light>().color = new Color(Random.value, Random.value, Random.value, 1);

		}
	}
}
