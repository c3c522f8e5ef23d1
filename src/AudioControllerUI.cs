/*
 * Plays FMOD one-shot UI sounds for the lobby and control panel, called without a position, unlike
 * the character sounds. The component keeps its object alive across scene loads. Its static
 * methods can be called without a reference to the component.
 */
using UnityEngine;
using FMODUnity;


public class AudioControllerUI : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {

    }

    void Awake()
    {
        // Keeps this object across scene loads, so UI callbacks bound to its instance methods stay
        // valid after a level change.
        DontDestroyOnLoad(gameObject);
    }

    public void AudioUIHoverMouse()
    {
         RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Lobby_MouseOn");
     
    }
    public static void AudioUIHoverMouseCultButton()
    {
         RuntimeManager.PlayOneShot("event:/SFX/UI/UI_ControllPanel_MouseOn");
     
    }

    public void AudioUIClickMouse()
    {
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Lobby_MouseDown");
    }
    public static void AudioUIClickMouseCultButton()
    {
        // The cult-button click reuses the lobby mouse-down event, so both clicks sound the same.
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Lobby_MouseDown");
    }

    public static void AudioUIErrorCultButton()
    {
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_ControllPanel_Error");
    }

    public void AudioUIStartGame()
    {
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Lobby_StartGame");
    }

    public static void AudioUIErrorClick()
    {
        RuntimeManager.PlayOneShot("event:/SFX/UI/click_unavailable");
    }
}
