// Plain stand-in for the Google Analytics V4 Unity plugin's GoogleAnalyticsV4 component: nothing is sent, each call is only logged.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("GoogleAnalyticsV4: StartSession (not sent)");
    }

    public void LogScreen(string title)
    {
        Debug.Log("GoogleAnalyticsV4: LogScreen " + title + " (not sent)");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalyticsV4: LogEvent " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value + " (not sent)");
    }
}
