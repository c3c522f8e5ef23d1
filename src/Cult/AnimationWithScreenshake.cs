/*
 * Plays one of four corner dust particle systems, one public method per corner. Start caches the
 * parent PersonObject, and each method returns without playing when that person is not visible.
 */
using UnityEngine;

namespace Cult
{
	public class AnimationWithScreenshake : MonoBehaviour
	{
		public ParticleSystem dustParticle_frontLeft;
		public ParticleSystem dustParticle_frontRight;
		public ParticleSystem dustParticle_backLeft;
		public ParticleSystem dustParticle_backRight;
	    internal PersonObject person;

	    void Start()
		{
	        // Found once in Start, so the four dust methods depend on Start having already run.
	        person = GetComponentInParent<PersonObject>();
	    }

		public void DustFrontLeft()
		{
			if (!person.IsVisible)
				return;

			dustParticle_frontLeft.Play();
		}

		public void DustFrontRight()
		{
			if (!person.IsVisible)
				return;

			dustParticle_frontRight.Play();
		}

		public void DustBackLeft()
		{
			if (!person.IsVisible)
				return;

			dustParticle_backLeft.Play();
		}

		public void DustBackRight()
		{
			if (!person.IsVisible)
				return;

			dustParticle_backRight.Play();
		}
	}
}
