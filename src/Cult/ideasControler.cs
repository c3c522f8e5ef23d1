/*
 * Destroys the idea GameObjects held in its list when a cult or a person is passed to either
 * setVals overload; the cult overload writes a debug log first.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class ideasControler : MonoBehaviour
    {

        public GameObject ideaPrefab;
        /// <summary>
        /// Untyped list whose elements are cast to GameObject when destroyed; an entry of any other
        /// type throws InvalidCastException.
        /// </summary>
        System.Collections.ArrayList  ideasObjects = new System.Collections.ArrayList();

        public void setVals(Cult wybrany)
        {
            Debug.Log("wybranego kultu idee");


            foreach (var idea in ideasObjects)
            {
                Destroy((GameObject)idea);
            }


        }

        public void setVals(Person wybrany)
        {
            foreach (var idea in ideasObjects)
            {
                Destroy((GameObject)idea);
            }
        }



        // Use this for initialization
        void Start () {
		
        }
	
        // Update is called once per frame
        void Update () {
		
        }

    }
}
