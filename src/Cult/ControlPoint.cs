/*
 * On Start, casts a ray 100 units straight down from 30 units above this point. Each hit object
 * that carries a BoundPoint is stored and gets this game object added to its controlPoints list;
 * with several such hits, the last one stays stored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class ControlPoint : MonoBehaviour {

    	public
    	BoundPoint boundPoint;
    	internal int spawnedPersons = 0;

    	// Use this for initialization
    	void Start()
    	{
    		RaycastHit[] hits = Physics.RaycastAll(transform.position + new Vector3(0, 30, 0), new Vector3(0, -1, 0), 100.0f);

    		foreach (var t in hits)
    		{
    			if (t.collider.gameObject.GetComponent<BoundPoint> () != null) 
    			{
    				boundPoint = t.collider.gameObject.GetComponent<BoundPoint> ();	
    				t.collider.gameObject.GetComponent<BoundPoint> ().controlPoints.Add (gameObject);
    			}
    		}
    	}
    }
}
