using UnityEngine;

public class TouchRotate : MonoBehaviour
{
    public float sensitivityX;
    public float sensitivityY;
    public float sensitivityZ;

    public Touch touchZero;

    private void Update()
    {
        if (Input.touchCount == 1 && (Input.touchCount < 2))
        {
            touchZero = Input.GetTouch(0);

            // This is the distance the touch moved since the last frame, so it is
            // never negative.
            float magnitude = touchZero.deltaPosition.magnitude;

            // The rotation adds up on every frame that a single touch moves.
            transform.localEulerAngles += new Vector3(magnitude * sensitivityX, magnitude * sensitivityY, magnitude * sensitivityZ);
        }
    }
}
