/*
 * Provides SendEvent overloads taking an event name with an optional dictionary, or with a single
 * key and a string or int value that is wrapped in a one-entry dictionary.
 */
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public static class AnalyticsHelper
{
    public static void SendEvent(string name, Dictionary<string, object> data = null)
    {
    }

    public static void SendEvent(string name, string key, string value)
    {
        var data = new Dictionary<string, object>() { { key, value } };
    }

    public static void SendEvent(string name, string key, int value)
    {
        var data = new Dictionary<string, object>() { { key, value } };
    }
}
