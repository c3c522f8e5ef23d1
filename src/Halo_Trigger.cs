/*
 * Drives a halo effect from mouse clicks. A left click enables every child Renderer and fires the
 * Animator trigger "Active". A right click fires "Active_Inversed" and starts the Example
 * coroutine, which hides the child renderers again.
 */
using UnityEngine;
using System.Collections;

public class Halo_Trigger : MonoBehaviour
{
    private Animator anim;
    public Animation animat;

    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
        animat = gameObject.GetComponent<Animation>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            try
            {
                foreach (Renderer mrs in gameObject.GetComponentsInChildren<Renderer>())
                {
                    mrs.enabled = true;
                }
            }
            catch
            { }
            anim.SetTrigger("Active");
        }

        if (Input.GetMouseButtonDown(1))
        {
            anim.SetTrigger("Active_Inversed");
            StartCoroutine(Example());
        }
    }

    IEnumerator Example()
    {

        // The renderers stay visible for half a second after the right click before they are
        // disabled.
        yield return new WaitForSeconds(0.5f);
        try
        {
            foreach (Renderer mrs in this.gameObject.GetComponentsInChildren<Renderer>())
            {
                mrs.enabled = false;
            }
        }
        catch
        { }
    }

    void Waiter()
    {
        gameObject.SetActive(false);
    }
}
