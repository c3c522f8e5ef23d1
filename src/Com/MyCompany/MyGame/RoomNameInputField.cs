/*
 * Saves the name typed into the attached InputField in PlayerPrefs and copies it into
 * PhotonNetwork.playerName, both when the component starts and whenever SetRoomName is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.MyCompany.MyGame
{
    [RequireComponent(typeof(InputField))]
    public class RoomNameInputField : MonoBehaviour
    {
        /// <summary>
        /// The PlayerPrefs key. Start reads it and SetRoomName writes it.
        /// </summary>
        private static string roomName = "RoomName";

        private void Start()
        {
            string defaultRoomName = string.Empty;
            InputField _inputField = GetComponent<InputField>();
            // If the key is not saved or there is no InputField, the field is left as it is and
            // the player name becomes empty.
            if (PlayerPrefs.HasKey(roomName) && _inputField != null)
            {
                defaultRoomName = PlayerPrefs.GetString(roomName);
                _inputField.text = defaultRoomName;
            }
            PhotonNetwork.playerName = defaultRoomName;
        }

        public void SetRoomName(string value)
        {
            // The saved value does not get the trailing space that the Photon name gets.
            PhotonNetwork.playerName = value + " ";
            PlayerPrefs.SetString(roomName, value);
        }
    }
}
