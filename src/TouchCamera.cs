using UnityEngine;

/// <summary>
/// One finger pans the orthographic camera. Two fingers pan, pinch-zoom and rotate around the point
/// between them.
/// </summary>
public class TouchCamera : MonoBehaviour {
	

	private Vector2?[] oldTouchPositions = {null, null}; 	// Remember the positions of the first and second touch.

	private Vector2 oldTouchVector;						// Remember the vector between the two touches.

	private float oldTouchDistance;						// Remember the distance between the two touches.


	/// <summary>
	/// Stored positions are reset whenever the touch count changes, so a new gesture never
	/// continues from a stale position.
	/// </summary>
	void Update () {
		
		// No input. Clear old data.
		if (Input.touchCount == 0) {
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;

		} 

		else if (Input.touchCount == 1) {

			// Get rid of old data to prevent erratic movements.
			if (oldTouchPositions[0] == null || oldTouchPositions[1] != null) {
				oldTouchPositions[0] = (Vector2) Input.GetTouch(0).position;;
				oldTouchPositions[1] = null;
			} 
			else {

				// Current touch position.
				Vector2 newTouchPosition = (Vector2) Input.GetTouch(0).position;;


				// An orthographic view is 2*orthographicSize world units tall, so pixels become
				// world units by size/pixelHeight*2. For example, size 5 at 1000 px gives 0.01
				// units per pixel.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight * 2f));

				// Remember current position for next frame.
				oldTouchPositions[0] = newTouchPosition;

			}  
		} 
		else {
//get the first move
			if (oldTouchPositions[1] == null) 
			{
				 
				oldTouchPositions[0] = (Vector2) Input.GetTouch(0).position;
				oldTouchPositions[1] = (Vector2) Input.GetTouch(1).position;
				oldTouchVector = (Vector2)(oldTouchPositions[0]-oldTouchPositions[1]);
				oldTouchDistance = oldTouchVector.magnitude;
			} 
			//secondary input. zooming.
			else {
				Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);

				Vector2[] newTouchPositions = {
					(Vector2) Input.GetTouch(0).position,
					(Vector2) Input.GetTouch(1).position
				};
				Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
				float newTouchDistance = newTouchVector.magnitude;
				// (p0+p1-screen) is twice the pinch midpoint's offset from screen centre, so
				// size/height converts it to world units. The camera moves to the old pinch point
				// here and back from the new one on line 99, which keeps the world point under the
				// fingers fixed.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
				// The cross product divided by both lengths is the sine of the angle between the
				// old and new finger vectors. The clamp keeps rounding inside Asin's domain, and
				// the division converts radians to degrees.
				transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f)) / 0.0174532925199433f));
				// Spreading the fingers from 100 to 200 px halves the size, which zooms in by 2x.
				GetComponent<Camera>().orthographicSize *= oldTouchDistance/newTouchDistance;
				transform.position -= transform.TransformDirection((Vector3)((newTouchPositions[0] + newTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));

				// Remember current touch position for the next frame
				oldTouchPositions[0] = newTouchPositions[0];
				oldTouchPositions[1] = newTouchPositions[1];
				oldTouchVector = newTouchVector;
				oldTouchDistance = newTouchDistance;
			}
		}	
	}
}
