/*
 * Shows the conversation with the contact picked in the roster. Picking a contact fills the
 * header, reveals the input controls, clears the old bubbles and requests history, and the
 * callback adds the returned messages as bubbles. Incoming messages are added only when they
 * belong to the conversation with RosterWindow.CurrentId, and typed text is sent to that same id.
 * OnReceivedNewMessage is not called here; it is reached by name through
 * NetworkingPeer.SendMonoMessage. Each bubble is a copy of messagePrefab placed under the first
 * child of the Scroll View's first child.
 */
using UnityEngine;
using UnityEngine.UI;
using Telegram;
using Telegram.TL;
using Telegram.TL.Messages;

public class MessageWindow : MonoBehaviour
{
    public Transform messagePrefab;

    public Transform Header;

    public InputField InputField;

    public Button Button;

    private Color color;

    void Start()
    {
        //Если в окне ввода нажали Enter, то отсылаем сообщение.
        InputField.onEndEdit.AddListener(val => 
        {
            // onEndEdit also fires when the field just loses focus, so the key check sends only
            // when editing ended with Enter or the keypad Enter; empty text never sends.
            if (InputField.text.Length == 0) return;
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) SendMessage();
        });
        //Удаляем все дочерние объекты Scroll View, если они есть. Сделано потому что в редакторе удобнее будет работать.
        foreach (Transform i in transform.Find("Scroll View").GetChild(0).GetChild(0)) Destroy(i.gameObject);
        //А также прячем окно ввода/кнопку/Header.
        Header.gameObject.SetActive(false);
        InputField.gameObject.SetActive(false);
        Button.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Subscribing and unsubscribing with separately created delegates still pairs up, because
        // delegate equality compares target and method.
        RosterWindow.OnClicked += new RosterWindow.ClickAction(ChangeSelectedContact);
    }

    private void OnDisable()
    {
        RosterWindow.OnClicked -= new RosterWindow.ClickAction(ChangeSelectedContact);
    }

    //Если пришло новое сообщение, то вполняем проверку и отображаем его в окне.
    private void OnReceivedNewMessage(TLMessage message)
    {
        if (message.to_id is TLPeerUser) 
        {
            // Matches both directions: messages sent by the current contact, and messages
            // addressed to that contact's user id.
            if (RosterWindow.CurrentId == message.from_id || RosterWindow.CurrentId == ((TLPeerUser) message.to_id).user_id) ShowMessage(message);
        }
    }

    /// <summary>
    /// Builds the sender label: null gives "null", the signed-in user's id gives "me", a contact
    /// gives their first name, and any other id gives "unknown".
    /// </summary>
    private string gett(int? from_id) 
    {
        if(from_id == null) return "null";
        if (from_id == TelegramNetwork.User.id) return "me";

        foreach (TLUser user in TelegramNetwork.ContactList) {
            if (user.id == from_id) return user.first_name;
        }
        return "unknown";
    }
    //Выбираем контакт.
    private void ChangeSelectedContact(int id, Color color)
    {
        Header.GetChild(0).GetComponent<Text>().text = TelegramNetwork.GetContact(id).first_name + " " + TelegramNetwork.GetContact(id).last_name;
        Header.gameObject.SetActive(true);
        InputField.gameObject.SetActive(true);
        Button.gameObject.SetActive(true);
        // Kept so that ShowMessage can tint the current contact's bubbles with the roster button
        // color.
        this.color = color;

        // Removes the previous contact's bubbles before the history reply arrives.
        foreach (Transform i in transform.Find("Scroll View").GetChild(0).GetChild(0)) Destroy(i.gameObject);

        TLInputPeerUser inputPeer = new TLInputPeerUser(id, 0);
        TelegramRequest.Messages.GetHistory(inputPeer, 0, 0, 0, 5, -1, 0, new System.Action<TLAbsMessages>(this.GetHistoryCallback));
    }

    private void GetHistoryCallback(TLAbsMessages history)
    {
        System.Collections.Generic.List<TLAbsMessage> messages;
        if (history is TLMessagesSlice) 
        {
            messages = ((TLMessagesSlice) history).messages.lists;
        }
        else 
        {
            messages = ((TLMessages) history).messages.lists;
        }
        // Walks the list from the end, so the last entry becomes the first bubble. Entries that
        // are not TLMessage are skipped.
        for (int i = messages.Count-1; i >= 0; i--)
        {            
            if (messages[i] is TLMessage) 
            {
                ShowMessage(messages[i] as TLMessage);
            }
        }
    }

    public void ClickSendButton()
    {
        SendMessage();
    }

    public void SendMessage()
    {
        // No bubble is added here. The sent text appears only if it later comes back through
        // OnReceivedNewMessage or history.
        TelegramRequest.SendMessage(RosterWindow.CurrentId, InputField.text, null, null);
        InputField.text = string.Empty;
    }

    private void ShowMessage(TLMessage message)
    {
        //Спавним префаб сообщения.
        Transform msg = Instantiate(messagePrefab);
        //И сразу назначаем родителя.
        msg.SetParent(transform.Find("Scroll View").GetChild(0).GetChild(0));
        //Вписываем сообщения и имя.
        msg.GetChild(0).GetComponent<Text>().text = "<b><color=#0000ffff>" + gett(message.from_id) + "</color></b>\n" + message.message;
        
        //Если сообщение от текущего контакта, то красим его в цвет кнопки этого контакта.
        if (RosterWindow.CurrentId == message.from_id) (msg.GetChild(1).GetChild(0).GetComponent<Image>() as Graphic).color = color;
    }
}
