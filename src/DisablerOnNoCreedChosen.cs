/*
 * Deactivates its GameObject in Awake when there is no local player or that player's cult still
 * has BlankCreed.
 */
using Cult;
using static Cult.Dogma;
using UnityEngine;

public class DisablerOnNoCreedChosen : MonoBehaviour
{
    private void Awake()
    {
        Player player = CGC.i.PlayersControler.localPlayer;
        if (player == null || player.Cult.creed == PossibleDogmas.BlankCreed)
            gameObject.SetActive(false);
    }
}
