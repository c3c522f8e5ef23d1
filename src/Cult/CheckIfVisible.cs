/*
 * Passes Unity's renderer visibility callbacks on to the nearest OnMapObject up the hierarchy by
 * setting its IsVisible flag.
 */
using UnityEngine;

namespace Cult
{
    public class CheckIfVisible : MonoBehaviour
    {
        private OnMapObject _myObj;
        private bool _myObjectAssigned;

        public OnMapObject myObject
        {
            get
            {
                // The lookup runs once: the flag is set even when nothing is found, so a null
                // result is cached, and the setter overrides it.
                if (!_myObjectAssigned)
                {
                    _myObj = GetComponentInParent<OnMapObject>();
                    _myObjectAssigned = true;
                }
                return _myObj;
            }
            set
            {
                _myObjectAssigned = true;
                _myObj = value;
            }
        }



        private void OnBecameInvisible()
        {
            myObject.IsVisible = false;
        }

        private void OnBecameVisible()
        {
            myObject.IsVisible = true;
        }
    }
}
