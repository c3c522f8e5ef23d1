using UnityEngine;



public class setrain : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 Euler = this.transform.rotation.eulerAngles;
        // Forces the yaw to 300 degrees every frame while keeping pitch and roll from the current
        // rotation.
        Euler.y = 300;
        this.transform.rotation = Quaternion.Euler(Euler);
    }
}
