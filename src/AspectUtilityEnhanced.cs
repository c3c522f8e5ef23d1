/*
 * Component whose Start method is empty, so it adds no runtime behaviour.
 */
using UnityEngine;

public class AspectUtilityEnhanced : MonoBehaviour
{
	private void Start()
	{
	}
}
