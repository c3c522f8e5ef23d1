/*
 * Picks one random integer from min up to, but not including, max at start and writes it to the
 * sibling Animator's "Random" parameter.
 */
using UnityEngine;

public class AnimationRandomiser : MonoBehaviour
{
	private int _random;
	[SerializeField] private int min = 1;
	[SerializeField] [Tooltip("Exclusive value")] private int max = 5;

	private void Start()
	{
		_random = Random.Range(min, max);
		GetComponent<Animator>().SetInteger("Random", _random);
	}
}
