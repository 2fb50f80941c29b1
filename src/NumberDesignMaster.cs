using UnityEngine;

/// <summary>
/// Hands out the sprites of the chosen number design.
/// </summary>
public class NumberDesignMaster : MonoBehaviour
{
    public Sprite[] GetNumberSprites()
    {
        // Design 0 until one is chosen: the first launch opens stage 1 before InitializeMaster
        // gives one.
        return FindObjectOfType<ItemMaster>().GetItem(PlayerPrefs.GetInt(Const.prefNumberDesign, 0)).sprites;
    }
}
