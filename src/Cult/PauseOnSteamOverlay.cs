/*
 * Pauses game time while the Steam overlay is open and resumes it when the overlay closes. The
 * callback is created in Start only if SteamManager has initialized, and the field keeps it for
 * this object's lifetime.
 */
using UnityEngine;
using Steamworks;
using Galaxy.Api;

namespace Cult
{
public class PauseOnSteamOverlay : MonoBehaviour {
	private StoryControler _storyController;
	private Steamworks.Callback<GameOverlayActivated_t> _gameOverlayActivated;	

	public StoryControler StoryController {
		get {
			if (_storyController==null)
			{
				_storyController = CGC.i.StoryControler;
			}
			return _storyController;
		}
	}

	void Start()
	{
		if (SteamManager.Initialized) {
			_gameOverlayActivated = Steamworks.Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		}
	}

	void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
		// A nonzero m_bActive means the overlay has just opened.
		if (pCallback.m_bActive != 0) {
			CGC.i.timeController.PauseTime();
		} else {
			CGC.i.timeController.UnPauseTime();
		}
	}
}

}
