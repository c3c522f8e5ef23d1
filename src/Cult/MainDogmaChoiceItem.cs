/*
 * Holds the icon, texts and button references for one dogma choice entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class MainDogmaChoiceItem : MonoBehaviour
    {
        public Image icon;
        public Text name;
        public Text description;
        public Button button;
    }
}
