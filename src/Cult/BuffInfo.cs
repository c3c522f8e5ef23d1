/*
 * Shows a modifier's icon and, when a Descriptor sits on the same object, its description, using
 * the modifier object's name when the description is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class BuffInfo : MonoBehaviour
    {
        public Image iconImg;

        private Descriptor _descriptor;

        private void Awake()
        {
            _descriptor = GetComponent<Descriptor>();
        }

        public void SetInfo(Modifier mod)
        {
            iconImg.sprite = mod.icon;
            if (_descriptor != null)
            {
                _descriptor.description = (mod.description.Length > 0 ? mod.description : mod.gameObject.name);
            }
        }
    }
}
