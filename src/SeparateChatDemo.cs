/*
 * Switches the chat scene's windows as connection messages arrive. Every window starts hidden. The
 * intro window appears on connect, the auth window when a code has been sent, and the roster,
 * message and user windows once authenticated. On disconnect it hides the session windows, shows
 * the intro again and reconnects at once. The handlers are called by name through
 * NetworkingPeer.SendMonoMessage.
 */
using Telegram;
using UnityEngine;

public class SeparateChatDemo : MonoBehaviour
{
    public Transform IntroduceWindow;

    public Transform AuthWindow;

    public Transform UserWindow;

    public Transform RosterWindow;

    public Transform MessageWindow;

    private void Awake()
    {
        this.IntroduceWindow.gameObject.SetActive(false);
        this.AuthWindow.gameObject.SetActive(false);
        this.RosterWindow.gameObject.SetActive(false);
        this.MessageWindow.gameObject.SetActive(false);
        this.UserWindow.gameObject.SetActive(false);
        // Connect only sets the peer's state; the actual work runs in TelegramHandler.Update.
        TelegramNetwork.Connect();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void OnReceivedAuthCode()
    {
        Debug.Log("SeparateChatDemo->OnReceivedAuthCode");
        this.AuthWindow.gameObject.SetActive(true);
    }

    private void OnConnected()
    {
        Debug.Log("SeparateChatDemo->OnConnected");
        this.IntroduceWindow.gameObject.SetActive(true);
    }

    private void OnAuthenticated()
    {
        Debug.Log("SeparateChatDemo->OnAuthenticated");
        this.RosterWindow.gameObject.SetActive(true);
        this.MessageWindow.gameObject.SetActive(true);
        this.UserWindow.gameObject.SetActive(true);
    }

    private void OnDisconnected()
    {
        Debug.Log("SeparateChatDemo->OnDisconnected");
        this.RosterWindow.gameObject.SetActive(false);
        this.MessageWindow.gameObject.SetActive(false);
        this.UserWindow.gameObject.SetActive(false);
        this.IntroduceWindow.gameObject.SetActive(true);
        // Reconnects immediately, so the next OnConnected or OnAuthenticated brings the windows
        // back.
        TelegramNetwork.Connect();
    }
}
