/*
 * Border indicator that always uses the Quest type, whether the target is an OnMapObject or a
 * plain GameObject.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class QuestBorderIndicator : BorderIndicator
    {
        internal void ShowIndicator(OnMapObject followed)
        {
            ShowIndicator(Type.Quest, followed);
        }

        internal void ShowIndicator(GameObject followedGameObject)
        {
            ShowIndicator(Type.Quest, followedGameObject);
        }
    }
}
