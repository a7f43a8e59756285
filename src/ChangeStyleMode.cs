/*
 * Applies the stored StyleMode index (default 0) as the Image sprite, the Text colour or the
 * Camera background colour on Awake. RefreshUI reapplies it on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeStyleMode : MonoBehaviour
{
    public Sprite[] StyleSprites;
    public Color[] StyleColors;

    void Awake()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        // The stored index must be below the length of the array used, or the lookup throws.
        if(GetComponent<Image>() && StyleSprites.Length > 0)
        {
            GetComponent<Image>().sprite = StyleSprites[PlayerPrefs.GetInt("StyleMode", 0)];
        }
        if(GetComponent<Text>() && StyleColors.Length > 0)
        {
            GetComponent<Text>().color = StyleColors[PlayerPrefs.GetInt("StyleMode", 0)];
        }
        if(GetComponent<Camera>() && StyleColors.Length > 0)
        {
            GetComponent<Camera>().backgroundColor = StyleColors[PlayerPrefs.GetInt("StyleMode", 0)];
        }
    }
}
