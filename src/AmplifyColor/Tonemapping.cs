/*
 * Tonemapping choices numbered 0 to 3, where 0 turns tonemapping off.
 */
using UnityEngine;

namespace AmplifyColor
{
	public enum Tonemapping
	{
		Disabled = 0,
		Photographic = 1,
		FilmicHable = 2,
		FilmicACES = 3,
	}
};
