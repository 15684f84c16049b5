using UnityEngine;

/// <summary>The next free coin and chest bonuses and when they were received.</summary>
public class FreeCoinsDataHandler : MonoBehaviour
{
    public static FreeCoinsDataHandler Instance { get; private set; }

    public golf.free_bonus FreeCoinsBonusData { get; set; }
    public golf.free_bonus FreeChestBonusData { get; set; }
    public float FreeCoinsBonusDataReceiveTime { get; set; }
    public float FreeChestBonusDataReceiveTime { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public int FreeCoinsBonusAmount()
    {
        return FreeCoinsBonusData == null ? 0 : FreeCoinsBonusData.amount;
    }
}
