using UnityEngine;

/// <summary>
/// Holds the chosen style, light or dark, in PlayerPrefs under "StyleMode", where the
/// ChangeStyleMode elements read its index.
/// </summary>
public class StyleManager : MonoBehaviour
{
    public enum StyleModes
    {
        Light,
        Dark
    }

    public static StyleManager instance;

    public StyleModes CurrentMode
    {
        get { return (StyleModes)PlayerPrefs.GetInt("StyleMode", 0); }
        set { PlayerPrefs.SetInt("StyleMode", (int)value); }
    }

    void Awake()
    {
        instance = this;
    }
}
