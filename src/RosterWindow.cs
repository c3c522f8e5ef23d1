using UnityEngine;
using UnityEngine.UI;
using Telegram;
using Telegram.TL;
using Telegram.TL.Messages;

/// <summary>
/// Lists contacts as toggle buttons, each with an unread counter, and raises OnClicked when one is
/// chosen.
/// </summary>
public class RosterWindow : MonoBehaviour
{
	public Transform battlelinePrefab; //Префаб двойной кнопки с картинкой и счетчиком сообщений.

	//ID Текущего контакта, с которым осуществляется общение.
	public static int CurrentId;

	/// <summary>
	/// Handlers receive the contact id and the random color of its button.
	/// </summary>
	public delegate void ClickAction(int id, Color color);
	public static event ClickAction OnClicked;

	/// <summary>
	/// Contacts are requested here; the buttons are built later in OnReceivedContactList.
	/// </summary>
	void Start() 
	{
		//Удаляем кнопки из Скрола, если такие есть.
		//Сделано только для того, чтобы было удобно работать в редакторе.
		//Предполагается, что скрол будет пустой, пока не зайдете в сетевую игру.
		foreach(Transform i in transform.Find("Scroll View").GetChild(0).GetChild(0)) Destroy(i.gameObject);
		
		//Загружаем контакты.
		TelegramRequest.GetContactList();
	}

	private void OnClick(int id, Color color) 
	{
		// Handlers run before CurrentId is updated, so during the event it still holds the
		// previous contact.
		if (OnClicked != null) OnClicked(id, color);
		CurrentId = id;
	}

	/// <summary>
	/// Invoked by name through SendMessage from NetworkingPeer.
	/// </summary>
	private void OnReceivedContactList()
	{
		Debug.Log("RosterWindow->OnReceivedContactList");
		Vector2 dist = transform.Find("Scroll View").GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta;
		// Content height is 64 per contact, minus one row: 10 contacts give 9 * 64 = 576.
		transform.Find("Scroll View").GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(dist.x, (TelegramNetwork.ContactList.Count-1)* 64);
		foreach (TLUser item in TelegramNetwork.ContactList)
		{	
			//Создаем контакт.
			Transform contact = Instantiate(battlelinePrefab);
			//Назначаем родителя.
			contact.SetParent(transform.Find("Scroll View").GetChild(0).GetChild(0));
			//Вносим имя.
			contact.GetChild(0).GetComponent<Text>().text = item.first_name + " " + item.last_name;
			//Добавляем к кнопке ToggleGroup, чтобы делать это как "радиокнопки"
			contact.GetComponent<Toggle>().group = GetComponent<ToggleGroup>();
			//Меняем цвет кнопки с изображением.
			(contact.GetChild(1).GetChild(0).GetComponent<Image>() as Graphic).color = new Color(Random.Range(0.5f, 0.9f), Random.Range(0.5f, 0.9f), Random.Range(0.5f, 0.9f));

			// Copied to a local so that each listener captures its own contact id.
			int id = item.id;
			//При Toggle = true, находим имя текущего контакта.
			contact.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool value) 
			{
				// The toggle group sends false to the previously selected button, which restores
				// its normal colors.
				if (value) 
				{
					//Вызываем событие выбора контакта.
					OnClick(id, (contact.GetChild(1).GetChild(0).GetComponent<Image>() as Graphic).color);
					//Сразу же красим кнопку в цвет "выбранного".
					(contact.GetComponent<Image>() as Graphic).color = hexToColor("0x6a91b1");
					(contact.GetChild(0).GetComponent<Text>() as Graphic).color = Color.white;
					//Удаляем количество непрочитанных сообщений.
					contact.Find("MessageCounter").GetChild(0).GetComponent<Text>().text = 0 + string.Empty;
					// Stays hidden until a message arrives from this contact while another contact
					// is open.
					contact.Find("MessageCounter").gameObject.SetActive(false);
				}
				else 
				{
					(contact.GetComponent<Image>() as Graphic).color = Color.white;
					(contact.GetChild(0).GetComponent<Text>() as Graphic).color = Color.black;
				}
			});
			//Назначаем ID для конкретной кнопки.
			contact.name = item.id.ToString();
		}
	}

	//Событие получения нового сообщения.
	private void OnReceivedNewMessage(TLMessage message)
	{
		// Only direct messages from a contact other than the open one raise a counter.
		if (message.to_id is TLPeerUser) 
		{
			if (CurrentId != message.from_id) 
			{
				// Buttons are matched by name, which holds the contact id.
				for (int i = 0; i < transform.Find("Scroll View").GetChild(0).GetChild(0).childCount; i++) 
				{
					//Если id кнопки, активен и если id отправительна соответствует id кнопки по порядку, то добавляем +1.
					if ((message.from_id + string.Empty) == transform.Find("Scroll View").GetChild(0).GetChild(0).GetChild(i).name) 
					{
						// The counter text must stay a plain integer, because it is parsed back
						// and incremented.
						int tmp = int.Parse(transform.Find("Scroll View").GetChild(0).GetChild(0).GetChild(i).Find("MessageCounter").GetChild(0).GetComponent<Text>().text) + 1;
						transform.Find("Scroll View").GetChild(0).GetChild(0).GetChild(i).Find("MessageCounter").GetChild(0).GetComponent<Text>().text = tmp + string.Empty;
						transform.Find("Scroll View").GetChild(0).GetChild(0).GetChild(i).Find("MessageCounter").gameObject.SetActive(true);
					}
				}
			}
		}
	}
	//hex код цвета.
public static Color hexToColor(string hex)
{
	// Both prefixes are removed, so "0x6a91b1" becomes "6a91b1", giving r 106, g 145 and b 177.
	hex = hex.Replace ("0x", string.Empty);//in case the string is formatted 0xFFFFFF
	hex = hex.Replace ("#", string.Empty);//in case the string is formatted #FFFFFF
	// Six digits give alpha 255, and eight take alpha from the last pair. Fewer than six make
	// Substring throw.
	byte a = 255;//assume fully visible unless specified in hex
	byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
	byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
	byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
	
	//Only use alpha if the string has enough characters
	if(hex.Length == 8){
		a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
	}
	// Color32 converts implicitly to Color, scaling each byte into 0..1.
	return new Color32(r,g,b,a);
}

}
