/*
 * Holds the commander badge: Id is read from and saved to PlayerPrefs, saving raises
 * EventManager.BuyCommanderBadge, and id follows the badge picked on the page through
 * BadgeObj.OnItemSelected while the page is enabled.
 */
using UnityEngine;

public class CommanderPageScreen : MonoBehaviour
{
    public static CommanderPageScreen instance;
    public Sprite[] badges;
    public BadgeObj[] badgeObjs;

    // The badge chosen on the page; Id is the saved one.
    public int id;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        id = Id;
        // BadgeObj.Start reads isSelected later.
        for (int i = 0; i < badgeObjs.Length; i++)
        {
            // Only the saved badge starts selected; saved Id 2 selects Gold.
            badgeObjs[i].isSelected = badgeObjs[i].id == Id;
        }
    }

    public int Id
    {
        get { return PlayerPrefs.GetInt("CommanderBadgeId", 0); }
        set
        {
            PlayerPrefs.SetInt("CommanderBadgeId", value);
            EventManager.instance.BuyCommanderBadge();
        }
    }

    public Sprite GetPlayerBadge()
    {
        // Defaults to index 0, Bronze.
        return badges[Id];
    }

    private void OnEnable()
    {
        BadgeObj.OnItemSelected += BadgeObj_OnItemSelected;
    }

    private void OnDisable()
    {
        BadgeObj.OnItemSelected -= BadgeObj_OnItemSelected;
    }

    void BadgeObj_OnItemSelected(int index)
    {
        id = index;
    }
}
