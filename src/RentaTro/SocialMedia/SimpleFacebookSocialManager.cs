/*
 * Adds nothing to SocialMediaManager, so it behaves exactly like the base class.
 */
using UnityEngine;
using RentaTro;

namespace RentaTro.SocialMedia
{
	public class SimpleFacebookSocialManager : SocialMediaManager
	{
	}
}
