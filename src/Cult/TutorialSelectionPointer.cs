/*
 * Attaches a tutorial pointer and a hololocator to one on-map object, and destroys both along with
 * this component.
 */
using UnityEngine;

namespace Cult
{
  public class TutorialSelectionPointer : MonoBehaviour
  {
    [SerializeField]
    GameObject _selectionPointer;

    [SerializeField]
    GameObject _selectionHololocator;

    OnMapObject _followedObject;

    internal void Initialize(OnMapObject overridedFollowedObject)
    {
      _followedObject = overridedFollowedObject;

      _selectionPointer.GetComponent<UIWorldSpaceObjectFollow>().Initialize(overridedFollowedObject.transform);
      // After reparenting, the hololocator lives under the followed object and moves with it, so
      // OnDestroy removes it explicitly.
      _selectionHololocator.transform.SetParent(overridedFollowedObject.transform);
    }

    internal void ToggleVisiblity(bool toShow)
    {
      // Null checks cover pointers that were already destroyed.
      if(_selectionPointer != null)
      {
        _selectionPointer.SetActive(toShow);
      }

      if(_selectionHololocator != null)
      {
        _selectionHololocator.SetActive(toShow);
      }
    }

    internal bool IsFollowedObjectDead()
    {
      // Unity's null comparison also treats a destroyed object as null.
      return _followedObject == null || _followedObject.IsDead();
    }

    void OnDestroy()
    {
      Destroy(_selectionPointer);
      Destroy(_selectionHololocator);
    }
  }
}
