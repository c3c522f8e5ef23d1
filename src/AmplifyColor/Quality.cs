/*
 * Two quality levels, Mobile and Standard, stored as 0 and 1.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace AmplifyColor
{
	public enum Quality
	{
		Mobile = 0,
		Standard = 1,
	}
}
