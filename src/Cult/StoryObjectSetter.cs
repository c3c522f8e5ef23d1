/*
 * Edit-mode helper for swapping the StoryObject on a GameObject. When a second StoryObject
 * component is added, it copies matching field values from the previous one, points the descriptor
 * at the new component and removes the old one. It removes itself when the game is playing.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Cult
{
    [ExecuteInEditMode]
    public class StoryObjectSetter : MonoBehaviour
    {
        StoryObject lastStoryObject;
        private void Awake()
        {
            if(Application.isPlaying)
            {
                Destroy(this);
            }
        }
        public void UpdateObject(StoryObject from, StoryObject to)
        {
            Type fromType = from.GetType();
            // Fields are enumerated with public and non-public flags, but GetField by name alone
            // finds only public fields, so only public fields present on both types are copied.
            var fields = fromType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var field in fields)
            {
                if (from.GetType().GetField(field.Name) != null && (to).GetType().GetField(field.Name) != null)
                {
                    to.GetType().GetField(field.Name).SetValue(to, field.GetValue(from));
                }
            }
        }
        // Update is called once per frame
        void Update()
        {
            StoryObject[] storyObjects = (this as Component).GetComponents<StoryObject>();
            // With exactly one component present, it is remembered as the current one.
            if (storyObjects.Length == 1) lastStoryObject = storyObjects[0];
            if (storyObjects.Length == 2)
            {
                StoryObject toSet;
                // Whichever component is not the remembered one is the newly added target.
                if (storyObjects[0] == lastStoryObject)
                {
                    toSet = storyObjects[1];
                }
                else
                {
                    toSet = storyObjects[0];
                }
                UpdateObject(lastStoryObject, toSet);
                toSet.descriptorOfThisObject.storyObject = toSet;
                // DestroyImmediate is used because this runs in edit mode.
                DestroyImmediate(lastStoryObject);
                lastStoryObject = toSet;
                toSet.initiate();
            }
            if (storyObjects.Length > 2)
            {
                Debug.LogError("to many story objects, this is not supported");
            }

        }

    }
}
