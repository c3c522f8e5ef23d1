/*
 * Plays a video on a UI object. While the object is active, it registers itself as the global
 * video controller. It closes itself when Escape is held or the last frame is reached. When
 * disabled, it hands the global reference to another active VideoController.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Cult
{
    public class VideoController : MonoBehaviour
    {

        private VideoPlayer videoPlayer;

        void Start()
        {
            videoPlayer = this.GetComponentInChildren<VideoPlayer>();
        }

        private void OnEnable()
        {
            CGC.i.videoController = this;
            Show();
        }

        public void Show()
        {
            CGC.i.uiController.Pause(false);
        }

        void Update()
        {
            // The frameCount check skips the end test until the player reports frames; the last
            // frame index is frameCount − 1.
            if (Input.GetKey(KeyCode.Escape) || (videoPlayer.frameCount > 0 && videoPlayer.frame >= (long)videoPlayer.frameCount - 1))
            {
                Fade();
            }
        }

        private void Fade()
        {
            this.Hide();
        }

        public void Hide()
        {
            // Deactivating triggers OnDisable before the following lines run, so the global
            // reference is reassigned first.
            this.gameObject.SetActive(false);
            CGC.i.uiController.Pause(false);
            CGC.i.uiController.loadingBlackPlane.SetActive(true);
        }

        private void OnDisable()
        {
            // When several active controllers are found, the last one wins. If none are active,
            // the reference keeps pointing to this one.
            var videoControllers = GameObject.FindObjectsOfType<VideoController>();
            foreach (var videoController in videoControllers)
            {
                if (videoController.gameObject.activeInHierarchy)
                {
                    CGC.i.videoController = videoController;
                }
            }
        }
    }
}
