/*
 * Quit asks Unity to close the application; the editor's play mode ignores it.
 */
using UnityEngine;

public class ApplicationManager : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
