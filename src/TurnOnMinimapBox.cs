using UnityEngine;

public class TurnOnMinimapBox : MonoBehaviour
{
  public GameObject[] objectsToTurnOn;

  // Use this for initialization
  void Start()
  {
    // Every entry must have a MeshRenderer, or the enable call throws.
    for (int i = 0; i < objectsToTurnOn.Length; i++)
    {
      MeshRenderer rend = objectsToTurnOn[i].GetComponent<MeshRenderer>();
      rend.enabled = true;
    }

  }

  // Update is called once per frame
  void Update()
  {

  }
}
