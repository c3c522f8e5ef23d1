/*
 * Base social manager whose virtual login, share, post, score and leaderboard methods do nothing
 * and report not logged in; subclasses override them. OnLoginSuccesfull and OnLoginFailed forward
 * login results to the game manager.
 */
using UnityEngine;

namespace RentaTro.SocialMedia{
	public class SocialMediaManager : ExtensionManager  {
		internal string feedLinkDescription;

		public virtual void Login()
		{
		}
		public void OnLoginSuccesfull()
		{
			RentaTroManager.instance.gameManager.OnSocialLoginSuccesfull();
		}

		public void OnLoginFailed()
		{
			RentaTroManager.instance.gameManager.OnSocialLoginFailed();
		}

		public virtual bool IsLoggedIn()
		{
			return false;
		}

		public virtual void Share()
		{
			
		}

		public virtual void PostMessage()
		{
	
		}

		public void OnMessagePostedSuccesfuly(){
		}

		public virtual void PublishScore(int score)
		{

				
		}

		public virtual void ShowSocialMediaBasedLeaderboard()
		{
	
		}
	}
}
