/*
 * Shows the local cult's faith, money and population as "current / max" texts and animates each
 * change as a short count up or down. Awake subscribes to the cult object's change callbacks, and
 * OnDestroy removes them. Each callback reads the new value and limit, animates from the last
 * shown value, and then stores the new value as the last shown. Only one animation is tracked per
 * text: starting a new one stops the previous coroutine. These coroutines are started and stopped
 * on CGC rather than on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesPanelController : MonoBehaviour
{
    [SerializeField]
    Text _faith;
    [SerializeField]
    Text _money;
    [SerializeField]
    Text _people;
    [SerializeField]
    Animator _faithAnimator;
    [SerializeField]
    Animator _moneyAnimator;
    [SerializeField]
    Animator _populationAnimator;

    int maxFaith = 0;
    int maxMoney = 0;

    Cult.CultObject _cultObject;

    const string NOT_ENOUGH_RESOURCES_PARAMETER = "NotEnough";

    /// <summary>
    /// The last value shown for each resource, used as the starting point of the next animation; 0
    /// before the first change.
    /// </summary>
    int _oldMoneyValue;
    int _oldFaithValue;
    int _oldPeopleValue;

    /// <summary>
    /// Holds the running animation for each Text and is searched by Text, so a newer change can
    /// stop the older coroutine.
    /// </summary>
    List<Tuple<Text, Coroutine>> _launchedCoroutines = new List<Tuple<Text, Coroutine>>();

    int _notEnough;

    void Awake()
    {
        // Hashed once so that the trigger calls skip string lookups.
        _notEnough = Animator.StringToHash(NOT_ENOUGH_RESOURCES_PARAMETER);

        Cult.CGC.i.resourcesPanelController = this;

        // The local player and its cult have to exist when this Awake runs.
        _cultObject = Cult.CGC.i.PlayersControler.localPlayer.Cult.cultObject;

        _cultObject.RegisterOnMoneyChanged(this.OnMoneyChanged);
        _cultObject.RegisterOnFaithChanged(this.OnFaithChanged);
        _cultObject.RegisterOnPopulationChanged(this.OnPeopleChanged);

        maxFaith = Cult.CGC.i.PlayersControler.localPlayer.Cult.MaxFaith;
        maxMoney = Cult.CGC.i.PlayersControler.localPlayer.Cult.MaxMoney;
    }

    private void OnMoneyChanged()
    {
        int money = _cultObject.Money;

        // The limit is read again on every change, so the denominator follows the cult's current
        // maximum.
        maxMoney = Cult.CGC.i.PlayersControler.localPlayer.Cult.MaxMoney;

        AnimateResources(_money, _oldMoneyValue, money, maxMoney);
        _oldMoneyValue = money;
    }

    private void OnFaithChanged()
    {
        int faith = _cultObject.Faith;

        maxFaith = Cult.CGC.i.PlayersControler.localPlayer.Cult.MaxFaith;

        AnimateResources(_faith, _oldFaithValue, faith, maxFaith);
        _oldFaithValue = faith;
    }

    private void OnPeopleChanged(int actualPopulation, int populationLimit)
    {
        // LimitOK becomes false once population reaches the limit, for example 20 of 20.
        _populationAnimator.SetBool("LimitOK", actualPopulation < populationLimit);
        AnimateResources(_people, _oldPeopleValue, actualPopulation, populationLimit);
        _oldPeopleValue = actualPopulation;
    }

    /// <summary>
    /// Shows a faith value that does not come from the cult object. It is skipped when the value
    /// equals the last shown one, and it becomes the starting point of the next real change.
    /// </summary>
    public void DummyFaithChange(int value)
    {
        if (value != _oldFaithValue)
        {
            maxFaith = Cult.CGC.i.PlayersControler.localPlayer.Cult.MaxFaith;
            AnimateResources(_faith, _oldFaithValue, value, maxFaith);
            _oldFaithValue = value;
        }
    }

    internal void NotEnoughMoneyAnimation()
    {
        _moneyAnimator.SetTrigger(_notEnough);
    }

    internal void NotEnoughFaithAnimation()
    {
        _faithAnimator.SetTrigger(_notEnough);
    }

    void AnimateResources(Text score, int from, int to, int max)
    {
        // Any earlier animation on the same text is removed from the list and stopped, so two
        // coroutines do not write to one label.
        var runningCoroutine = _launchedCoroutines.Find(x => x.Item1 == score);
        if (runningCoroutine != null)
        {
            _launchedCoroutines.Remove(runningCoroutine);
            if (runningCoroutine.Item2 != null)
                Cult.CGC.i.StopCoroutine(runningCoroutine.Item2);
        }

        _launchedCoroutines.Add(new Tuple<Text, Coroutine>(score, Cult.CGC.i.StartCoroutine(AnimateResourcesCoroutine(score, from, to, max))));
    }

    IEnumerator AnimateResourcesCoroutine(Text score, int from, int to, int max)
    {
        float diff;

        // The step is a fifth of the change above 100, a tenth from 10 to 100, and the whole
        // change below 10, using integer division. From 0 to 250, the step is 50, showing 0, 50,
        // …, 250. From 0 to 37, the step is 3, ending at 36 before the final exact write.
        if (Mathf.Abs(to - from) >= 10)
        {
            if (Mathf.Abs(to - from) > 100)
                diff = (to - from) / 5;
            else
                diff = (to - from) / 10;
        }
        else
        {
            diff = to - from;
        }

        if (to > from)
        {
            for (float i = from; i <= to; i += diff)
            {
                score.text = NumbersToString((int)i, max);
                // Uses a realtime wait so the count keeps running while timeScale is 0.
                yield return new WaitForSecondsRealtime(0.05f);
            }
        }
        else if (to < from)
        {
            // Here diff is negative, so i counts down toward the target.
            for (float i = from; i >= to; i += diff)
            {
                score.text = NumbersToString((int)i, max);
                yield return new WaitForSecondsRealtime(0.05f);
            }
        }
        // Always finishes on the exact target, because the stepped loop can stop short of it.
        score.text = NumbersToString(to, max);

        // Drops the finished entry so the next change does not try to stop it.
        _launchedCoroutines.RemoveAll(x => x.Item1 == score);
    }

    void OnDestroy()
    {
        _cultObject.UnRegisterOnMoneyChanged(this.OnMoneyChanged);
        _cultObject.UnRegisterOnFaithChanged(this.OnFaithChanged);
        _cultObject.UnRegisterOnPopulationChanged(this.OnPeopleChanged);
    }

    string NumbersToString(int first, int second)
    {
        // Both numbers get thousand separators before being joined as "current / max".
        string firstFormated = Cult .StringFormat.IntToStringWithThousandSeparators(first);
        string secondFormated = Cult.StringFormat.IntToStringWithThousandSeparators(second);

        return string.Format("{0} / {1}", firstFormated, secondFormated);
    }
}
