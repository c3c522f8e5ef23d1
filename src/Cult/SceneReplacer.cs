/*
 * In Awake, when the current scene is "Mission 7" or "Mission 8 PAX", this compares
 * referenceObject with that mission's placement object. If they are more than 1 unit apart, it
 * shifts the scene by their difference. For example, in Mission 7 a reference at (0,0,0) and a
 * placement at (10,0,5) move every other root by (10,0,5).
 */
using UnityEngine;

namespace Cult
{
    public class SceneReplacer : MonoBehaviour
    {
        [System.Serializable]
        public class Reference
        {
            public GameObject referenceObject;
            public GameObject M8PlacementObj;
            public GameObject M7PlacementObj;
        }

        public Reference reference;
        public string sceneName = "Sector7A_PAX";

        private void Awake()
        {
            if (CGC.i.mapSettings.sceneName == "Mission 7")
            {
                if ((reference.referenceObject.transform.position - reference.M7PlacementObj.transform.position).magnitude > 1.0f)
                {
                    Vector3 offset = reference.M7PlacementObj.transform.position - reference.referenceObject.transform.position;
                    Replace(offset);
                }
            }
            else if(CGC.i.mapSettings.sceneName == "Mission 8 PAX")
            {
                if ((reference.referenceObject.transform.position - reference.M8PlacementObj.transform.position).magnitude > 1.0f)
                {
                    Vector3 offset = reference.M8PlacementObj.transform.position - reference.referenceObject.transform.position;
                    Replace(offset);
                }
            }
        }

        /// <summary>
        /// Moves all root objects of this component's scene except its own GameObject; if this
        /// component is not on a root, its own root moves too.
        /// </summary>
        public void Replace(Vector3 offset)
        {
            GameObject[] tmpGameobject = gameObject.scene.GetRootGameObjects();

            foreach (GameObject element in tmpGameobject)
            {
                if (element != gameObject)
                {
                    element.transform.position += offset;
                }
            }
        }
    }
}
