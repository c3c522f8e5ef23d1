using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Adds no behaviour to StoryObjectDescriptor. Start and Update are empty.
    /// </summary>
    public class UnitDescriptor : StoryObjectDescriptor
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
