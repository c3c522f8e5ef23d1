/*
 * Social manager that does nothing: it initializes, posts and publishes nothing and always reports
 * not logged in.
 */
using UnityEngine;

namespace RentaTro.SocialMedia
{
public class BlankSocialManager : SocialMediaManager
{
    public override void Initialize()
    {
        
    }

    public override bool IsLoggedIn()
    {
        return false;
    }

    public override void PostMessage()
    {
    }

    public override void PublishScore(int score)
    {
    }
}
}
