using UnityEngine;

/// <summary>
/// The bought pass, kept in PlayerPrefs; only Purchasing.ProcessPurchase sets it.
/// </summary>
public class EliteCommanderPass : MonoBehaviour
{
    public static EliteCommanderPass instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public bool IsEliteCommander
    {
        get { return PlayerPrefs.GetInt("EliteCommanderPass", 0) == 1; }
        set { PlayerPrefs.SetInt("EliteCommanderPass", value ? 1 : 0); }
    }
}
