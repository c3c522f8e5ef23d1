/*
 * Refreshes the local player's prophet panel every frame: the four stat texts, the health slider
 * and an "hp / max" label. It returns early until the network scene launcher exists and reports
 * everyone ready, so the player and prophet are not read while loading.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class ProphetPanelControl : MonoBehaviour
    {
        public Button[] ProphetSkillButton;
        public Text charismaVal;
        public Text strengthVal;
        public Text cunningVal;
        public Text pietyVal;
        public Slider lifeVal;
        public Image prophetFace;
        public Text prophetName;
        public Image expCircle;
        public Text levelText;
        public Text hpText;

        // Update is called once per frame
        void Update()
        {
            if (CGC.i.NetworkSceneLauncher == null || !CGC.i.NetworkSceneLauncher.AllReady)
            {
                return;
            }
            charismaVal.text = "" + CGC.i.PlayersControler.localPlayer.prophet.personStats.Charizma;
            strengthVal.text = "" + CGC.i.PlayersControler.localPlayer.prophet.personStats.Strength;
            cunningVal.text = "" + CGC.i.PlayersControler.localPlayer.prophet.personStats.Cunning;
            pietyVal.text = "" + CGC.i.PlayersControler.localPlayer.prophet.personStats.Piety;
            // The slider's value and maxValue are both rewritten each frame from the prophet's
            // current Hp and MaxHp.
            lifeVal.value = CGC.i.PlayersControler.localPlayer.prophet.Hp;
            lifeVal.maxValue = CGC.i.PlayersControler.localPlayer.prophet.MaxHp;
            // The int cast drops any fractional part of Hp, so 37.8 would show as "37 / MaxHp".
            hpText.text = (int)CGC.i.PlayersControler.localPlayer.prophet.Hp + " / " + CGC.i.PlayersControler.localPlayer.prophet.MaxHp;
        }
    }
}
