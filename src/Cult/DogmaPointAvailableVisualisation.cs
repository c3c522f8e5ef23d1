/*
 * Enables the particle effect only while bought dogmas stay below the map's limit, checked every
 * frame.
 */
using UnityEngine;

namespace Cult
{
public class DogmaPointAvailableVisualisation : MonoBehaviour {
	public ParticleSystem pointAvailableVfx;

	private void Update()
	{
		if (CGC.i.mapSettings.boughtDogmaLimit-CGC.i.userProgress.boughtDogmasCount <= 0)
		{
			pointAvailableVfx.gameObject.SetActive(false);
		} else {
			pointAvailableVfx.gameObject.SetActive(true);
		}
	}
}
}
