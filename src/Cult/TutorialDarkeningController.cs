/*
 * Registers itself on CGC.i in Awake and toggles a darkening camera for tutorial steps. Enable
 * stores the objects to display, turns the camera on and assigns _normalShader to every material
 * under them; Disable turns the camera off and assigns _grayShader to the same stored objects.
 */
using UnityEngine;

namespace Cult
{  

  public class TutorialDarkeningController : MonoBehaviour
  {
    [SerializeField]
    Camera _darkeningCamera;

    [SerializeField]
    Shader _grayShader;

    [SerializeField]
    Shader _normalShader;

    OnMapObject[] _shownObjectsList;

    void Awake()
    {
      CGC.i.tutorialDarkeningController = this;
    }

    public void Enable(OnMapObject[] objectsToShow)
    {
      _shownObjectsList = objectsToShow;
      _darkeningCamera.gameObject.SetActive(true);
      SetProperMaterials(false);
    }

    /// <summary>
    /// Disable reuses the array from the last Enable, so Enable must have run first.
    /// </summary>
    public void Disable()
    {
      _darkeningCamera.gameObject.SetActive(false);
      SetProperMaterials(true);
    }

    private void SetProperMaterials(bool shouldBeGrayedOut)
    {
      foreach(var onMapObject in _shownObjectsList)
      {
        var renderers = onMapObject.GetComponentsInChildren<Renderer>();
        foreach(var renderer in renderers)
        {
          foreach(var material in renderer.materials)
          {
            if (shouldBeGrayedOut)
            {
              material.shader = _grayShader;
            }
            else
            {
              material.shader = _normalShader;
            }
          }
        }
      }
    }
  }
}
