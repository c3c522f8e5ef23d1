/*
 * A stat system in which each statistic has a base value and a current value. Modifiers are
 * delegates taking a value and a level. useModifier adds or removes one and recomputes every stat:
 * each current value is reset to its base, then modifiers apply in descending priority, each to
 * the result of the ones before.
 */
using System.Collections;
using System.Collections.Generic;
using System;

//STATISTICS

[Serializable]
public class SolutionStatisticsList
{

    /// <summary>
    /// The position in this list is the id that getStatistic and SolutionStatisticsModifier.statId
    /// refer to.
    /// </summary>
    protected ArrayList statistics = new ArrayList();

    public int count
    {
        get
        {
            return this.statistics.Count;
        }
    }

    public SolutionStaisticsStatistic getStatistic(int id)
    {
        return (SolutionStaisticsStatistic)statistics[id];
    }

}

[Serializable]
public class SolutionStaisticsStatistic
{
    public string name;
    public string description;
    private int id;
    private static ArrayList registeredIds = new ArrayList();
    public float aktVal;
    public float baseVal { get; private set; }

    public SolutionStaisticsStatistic(int id, string name, string description, float baseVal)
    {
        // A duplicate id is only logged; the statistic is still built.
        if (SolutionStaisticsStatistic.registeredIds.Contains(id))
        {
            UnityEngine.Debug.Log("statistics - double id error " + id + " for " + name);
        }
        this.baseVal = baseVal;
        this.id = id;
        this.name = name;
        this.description = description;
        this.aktVal = baseVal;
    }
}

//MODIFIERS - temporary changes of statistics

[Serializable]
public class SolutionStatisticsModifier
{
    public int level;
    public int statId;
    public int priority;
    public mod m;
    public SolutionStatisticsModifier(mod m, int statId)
    {
        this.statId = statId;
        this.m = m;
        // Level starts at 1 and is passed to the delegate along with each value.
        level = 1; 
    }

    public SolutionStatisticsModifier(mod m, int statId, int priority) : this(m, statId)
    {
        this.priority = priority;
    }

    public virtual float modiff(float val)
    {
        return m(val, level);
    }


    //DELEGATES
    public delegate float mod(float val, int level);
}

//STATISTICS SYSTEM

[Serializable]
public class SolutionStatisticsSystem
{
    protected SolutionStatisticsList list;
    private List<SolutionStatisticsModifier> modifiers = new List<SolutionStatisticsModifier>();

    protected float getVal(int id)
    {
        return list.getStatistic(id).aktVal;
    }

    public void reCheckAll()
    {
        for (int i = 0; i < list.count; i++)
        {
            list.getStatistic(i).aktVal = list.getStatistic(i).baseVal;

        }

        // Higher priority sorts first, so priorities 5, 0, 3 apply in the order 5, 3, 0. List.Sort
        // is not stable, so equal priorities have no fixed order.
        modifiers.Sort(delegate(SolutionStatisticsModifier o1, SolutionStatisticsModifier o2) {
            if (o1.priority < o2.priority)
            {
                return 1;
            }
            if (o1.priority > o2.priority)
            {
                return -1;
            }
            return 0;
        });
        foreach(SolutionStatisticsModifier smd in modifiers)
        {
            // Modifiers chain. With base 10, doubling at priority 2 and then +3 at priority 1
            // gives 23.
            list.getStatistic(smd.statId).aktVal = smd.modiff(list.getStatistic(smd.statId).aktVal);
        }
    }

    public void reCheck(int id)
    {

    }

    public void useModifier(SolutionStatisticsModifier m, bool use = true)
    {
        // Adding a modifier that is already present changes nothing but the recompute, and
        // removing an absent one is harmless.
        if(use && !modifiers.Contains(m))
        {
            modifiers.Add(m);
        }
        else if (!use)
        {
            modifiers.Remove(m);
        }
        this.reCheckAll();
    }
}
