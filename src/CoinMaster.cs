using UnityEngine;

/// <summary>
/// Keeps the player's coins in PlayerPrefs.
/// </summary>
public class CoinMaster : MonoBehaviour
{
    public void AddCoin(int count)
    {
        PlayerPrefs.SetInt(Const.prefCoinCount, PlayerPrefs.GetInt(Const.prefCoinCount, 0) + count);
    }
}
