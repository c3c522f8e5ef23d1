/*
 * A quest marker that does nothing until Init assigns its object and quest. It then hides itself
 * during cutscenes and destroys itself once the object or quest is gone.
 */
using UnityEngine;

namespace Cult
{
    public class QuestPointerWorld : MonoBehaviour
    {
        public GameObject myObject;
        public Quest myQuest;
        private bool initialized;
        private bool _disabled;
        private OnMapObject _myOnMapObject;

        internal OnMapObject MyOnMapObject
        {
            get
            {
                // Cached on first access. It stays null while myObject is null or has no
                // OnMapObject.
                if (_myOnMapObject == null && myObject != null)
                {
                    _myOnMapObject = myObject.GetComponent<OnMapObject>();
                }
                return _myOnMapObject;
            }
        }

        public void Init(GameObject obj, Quest quest)
        {
            myObject = obj;
            myQuest = quest;

            initialized = true;
        }

        void Update()
        {
            if (!initialized)
            {
                return;
            }

            // _disabled records that the hide was done here, so SetActive runs once for each
            // switch and not every frame.
            if (global::Cult.LevelBuilding.CutsceneController.instance.duringCutscene)
            {
                if (!_disabled)
                {
                    _disabled = true;
                    gameObject.SetActive(false);
                }
            }
            else if (_disabled)
            {
                _disabled = false;
                gameObject.SetActive(true);
            }

            // Unity's == null is also true for destroyed objects, so the marker is removed once
            // its object or quest is destroyed.
            if (myObject == null || myQuest == null)
            {
                Destroy(gameObject);
            }
        }
    }
}
