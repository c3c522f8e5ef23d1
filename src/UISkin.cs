/*
 * Sets fixed default and selected UI colours at Awake. Start and Update have no body.
 */
using UnityEngine;

public class UISkin : MonoBehaviour
{
    public Color defaultColor;
    public Color selectedColor;

    void Awake()
    {
        defaultColor = Color.white;
        // Overwrites any inspector value with white at alpha 170/255, about 0.67; selectedColor
        // below is yellow at the same alpha.
        defaultColor.a = 170 / 255f;

        selectedColor = Color.yellow;
        selectedColor.a = 170 / 255f;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
