/*
 * Shows or hides a cost badge on a command button. Start caches the money and prayer sprites and
 * the first Image and Text found under CostPanel, and setCost then picks the sprite by currency
 * and writes the amount. Start has to run before setCost, because the cached references stay null
 * until then.
 */
using UnityEngine;
using UnityEngine.UI;

public  class CommandButtonController : MonoBehaviour {

    public GameObject CostPanel;
    private Sprite bitcoinIcon;
    private Sprite faithIcon;
    private Image currencyIcon;
    private Text CostText;

    public enum Currency
    {
        Bitcoins = 0,
        FaithPoints
    }

    // Use this for initialization
    void Start () {
        bitcoinIcon = Cult.GameFlowController.i.PrefabsManager.Sprites.Money;
        faithIcon = Cult.GameFlowController.i.PrefabsManager.Sprites.Pray;
        currencyIcon = CostPanel.GetComponentInChildren<Image>();
        CostText = CostPanel.GetComponentInChildren<Text>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setCost(int cost, Currency currency)
    {
        // A zero or negative cost hides the whole panel instead of showing 0; the icon and text
        // keep their previous values while hidden.
        if(cost > 0)
        {
            CostPanel.SetActive(true);
            if(currency == Currency.Bitcoins)
            {
                currencyIcon.sprite = bitcoinIcon;
            }
            else if (currency == Currency.FaithPoints)
            {
                currencyIcon.sprite = faithIcon;
            }
            CostText.text = ""+cost;
        }
        else
        {
            CostPanel.SetActive(false);
        }
    }
}
