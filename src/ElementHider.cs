/*
 * On start, deactivates its object if either hideOnClient or hideOnServer is set.
 */
using UnityEngine;

public class ElementHider : MonoBehaviour
{
    public bool hideOnClient;
    public bool hideOnServer;

    void Start()
    {
        if (hideOnClient || hideOnServer) gameObject.SetActive(false);
    }

    void Update()
    {
    }
}
