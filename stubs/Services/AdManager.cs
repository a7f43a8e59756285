// Stand-in for the ad service: it shows no ads, and prints each request it is given.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    void Awake()
    {
        instance = this;
    }

    public void LoadAdNetworks()
    {
        Debug.Log("ads: load ad networks");
    }

    public void Initialize(string placement)
    {
        Debug.Log("ads: " + placement);
    }
}
