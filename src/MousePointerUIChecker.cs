/*
 * An input module that raycasts the mouse position through the event system to tell whether the
 * pointer is over UI objects on a given layer or with a given tag. RaycastMouse reuses the
 * module's left-mouse pointer data and its result cache. isMouseOverLayer stores one answer per
 * layer for the current Time.time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MousePointerUIChecker : StandaloneInputModule
{
    
    /// <summary>
    /// One slot per layer id, created on first use; ids outside 0–63 throw.
    /// </summary>
    private CheckerData[] layers = new CheckerData[64];

    private class CheckerData
    {
        internal float lastTimeChecked = 0;
        internal bool lastTimeCheckedValue = false;
    }

    public bool isMouseOverLayer(int id)
    {
        if (layers[id] == null)
        {
            layers[id] = new CheckerData();
        }

        // Calls made with the same Time.time return the stored answer without raycasting again.
        if (Time.time == layers[id].lastTimeChecked )
        {
            return layers[id].lastTimeCheckedValue;
        }
        layers[id].lastTimeChecked = Time.time;

        // The raycast runs on the MousePointerUIChecker attached to the current EventSystem's
        // object, which need not be this instance.
        List<RaycastResult> result = EventSystem.current.gameObject.GetComponent<MousePointerUIChecker>().RaycastMouse();
        foreach (RaycastResult r in result)
        {
            if (r.gameObject.layer == id)
            {
                layers[id].lastTimeCheckedValue = true;
                return true;
            }
        }
        layers[id].lastTimeCheckedValue = false;
        return false;
    }

    public bool isMouseOverTag(string s)
    {


        List<RaycastResult> results = EventSystem.current.gameObject.GetComponent<MousePointerUIChecker>().RaycastMouse();
        foreach (RaycastResult r in results)
        {
            if (r.gameObject.tag == s)
            {
                return true;
            }
        }
        return false;
    }

    public List<RaycastResult> RaycastMouse()
    {
        PointerEventData data = null;
        if (!m_PointerData.TryGetValue(kMouseLeftId, out data))
        {
            data = new PointerEventData(eventSystem);
            data.pointerId = kMouseLeftId;
            m_PointerData.Add(kMouseLeftId, data);
        }

        data.position = Input.mousePosition;
        eventSystem.RaycastAll(data, m_RaycastResultCache);

        // The returned list is the module's own cache, not a copy, so the next raycast overwrites
        // its contents.
        List<RaycastResult> toReturn = m_RaycastResultCache;

        return toReturn;
    }
}
