using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Component with no behaviour; it only needs to exist on its object.
    /// </summary>
    public class comandmentsControl : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
