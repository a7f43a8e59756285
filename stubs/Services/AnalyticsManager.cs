// Stand-in for the analytics service: it sends nothing, and prints each hit it is given.
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;

    void Awake()
    {
        instance = this;
    }

    public void SendHit(string category, string action, string label, long value, bool nonInteraction)
    {
        Debug.Log(string.Format("analytics: {0}/{1}/{2} = {3}", category, action, label, value));
    }
}
