/*
 * Posts a screenshot to a group chat that is found through an invite hash. After authentication it
 * checks the invite. If the user is already a member, the chat id comes from the reply; otherwise
 * it joins and takes the first chat in the join updates. The send button then captures the frame,
 * writes a PNG, uploads it, and when the upload completes sends it as a photo. fileResult and
 * inputPeerChat are set earlier in this chain and read by SaveFileCallback, and the button is
 * shown only after inputPeerChat has been set.
 */
using System.IO;
using Telegram;
using Telegram.TL;
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotPublicationDemo : MonoBehaviour
{
    private TLInputFile fileResult;

    private TLInputPeerChat inputPeerChat;

    public string hash;

    public Transform StatusText;

    public Transform SendButton;

    private void Awake()
    {
        StatusText.gameObject.SetActive(true);
        SendButton.gameObject.SetActive(false);
        TelegramNetwork.Connect();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void OnConnected() 
    {
        Debug.Log("FirstStepDemo->OnConnected");
        // OnResponseConfig sends OnConnected only when the user is not authorized, and this scene
        // has no login controls.
        StatusText.GetComponent<Text>().text = "Authorization required. Please log in scene \"SeparateChat\" and go back here again.";
    }

    private void OnAuthenticated()
    {
        Debug.Log("FirstStepDemo->OnAuthenticated");
        StatusText.GetComponent<Text>().text = "Connect to chat...";

        // With an empty hash no chat lookup starts, and the status text stays at "Connect to
        // chat...".
        if (!string.IsNullOrEmpty(this.hash)) {
            TelegramRequest.CheckChatInvite(this.hash, new System.Action<TLAbsChatInvite>(this.CheckChatInviteCallback), null);
        }
    }

    public void OnClickSendScreenshot() {
        StatusText.GetComponent<Text>().text = "Send screenshot...";
        StatusText.gameObject.SetActive(true);
        SendButton.gameObject.SetActive(false);

        StartCoroutine(CaptureAndUpload());
    }

    private System.Collections.IEnumerator CaptureAndUpload() {
        // Waiting for the end of the frame lets the capture include the fully rendered frame.
        yield return new WaitForEndOfFrame();
        Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture();
        File.WriteAllBytes("screenshot.png", texture.EncodeToPNG());
        // The texture is destroyed once it has been encoded, because Unity textures are not freed
        // by garbage collection.
        Destroy(texture);
        // SaveFile returns the file reference straight away and stores it for SaveFileCallback,
        // which runs after the upload and refers to it by that reference.
        this.fileResult = (TLInputFile) TelegramRequest.Upload.SaveFile(
           "screenshot.png",
           new StreamReader("screenshot.png"),
           SaveFileCallback
        );
    }

    private void SaveFileCallback(TLAbsBool response) 
    {
        TelegramRequest.Messages.SendMedia(this.inputPeerChat, new TLInputMediaUploadedPhoto {
            file = this.fileResult,
            caption = "Teddy bear from Unity3D"
        }, new System.Action<TLAbsUpdates>(SendMediaCallback));
    }

    private void SendMediaCallback(TLAbsUpdates response)
    {
        StatusText.GetComponent<Text>().text = "Now picture teddy bear in Telegram!";
    }

    private void CheckChatInviteCallback(TLAbsChatInvite result)
    {
        if (result is TLChatInviteAlready) {
            StatusText.gameObject.SetActive(false);
            SendButton.gameObject.SetActive(true);

            // The chat inside TLChatInviteAlready is cast to TLChat to get its id.
            this.inputPeerChat = new TLInputPeerChat(((TLChat) ((TLChatInviteAlready) result).chat).id);
        } else {
            TelegramRequest.Join(this.hash, new System.Action<TLObject>(this.JoinCallback));
        }
    }

    private void JoinCallback(TLObject result) {
        StatusText.gameObject.SetActive(false);
        SendButton.gameObject.SetActive(true);

        // Takes the id of the first chat listed in the join updates.
        this.inputPeerChat = new TLInputPeerChat(((TLChat) ((TLUpdates) result).chats.lists[0]).id);
    }
}
