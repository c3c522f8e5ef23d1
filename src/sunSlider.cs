/*
 * Sets the attached light's intensity and the object's pitch from one slider value.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class sunSlider : MonoBehaviour
{
    public Slider mainSlider;

    public void sun()
    {
        float number = mainSlider.value * 2;
        // Above 0.5 the value becomes 2 - 2v, so intensity peaks at 1 at the midpoint; for
        // example, 0.75 gives 0.5.
        if (mainSlider.value > 0.5)
        {
            number = (1 - number) * 2 + number;
        }

        Light light = GetComponent<Light>();
        light.intensity = Mathf.Clamp(number, 0.001f, 3);

        // Pitch runs from -90 at value 0 to 90 at value 0.5.
        transform.eulerAngles = new Vector3(mainSlider.value * 360 - 90, -29, 0);
    }

    
}
