/*
 * Shows an IPv4 address of this machine in a Text, from the first InterNetwork address that DNS
 * lists for the host name. It throws if there is none.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Net.Sockets;

public class ShowLocalIP : MonoBehaviour {
	public Text ip;

	public static string GetLocalIPAddress()
	{
		IPHostEntry host;
		host = Dns.GetHostEntry(Dns.GetHostName());
		foreach (IPAddress ip in host.AddressList)
		{
			if (ip.AddressFamily == AddressFamily.InterNetwork)
			{
				return ip.ToString();
			}
		}
		throw new System.Exception("Local IP Address Not Found!");
	}

	void Start () {
		ip.text = "Twój adres IP: " + GetLocalIPAddress();
	}
}
