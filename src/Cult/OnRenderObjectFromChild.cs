/*
 * Passes each camera's render callback to the parent PersonObject; Unity only sends
 * OnWillRenderObject when this object has a renderer.
 */
using UnityEngine;

namespace Cult {
  public class OnRenderObjectFromChild : MonoBehaviour
  {

      PersonObject father;

      void Start() {
          father = GetComponentInParent<PersonObject>();
      }

      void OnWillRenderObject() {
          if (father != null) {
              father.OnWillRenderModelOfThisObject();
          }
            

      }
  }
}
