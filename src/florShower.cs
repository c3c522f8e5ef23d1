using UnityEngine;

public class florShower : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Forces the MeshRenderer on at start, whatever its state in the scene.
        GetComponent<MeshRenderer>().enabled = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
