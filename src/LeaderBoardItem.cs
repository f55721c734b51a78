/*
 * Fills one leaderboard row with a name and kill count, and shows the badge image only for
 * commanders.
 */
#region Namespaces


#endregion

#region Namespaces

using UnityEngine;
using UnityEngine.UI;

#endregion

public class LeaderBoardItem : MonoBehaviour
{
    #region Values

    public int order;
    public Image badge;
    public Text killText;
    public Text nameText;

    #endregion

    #region Class Functions

    /// <summary>
    /// A null badgeSprite leaves the badge with the sprite it already had.
    /// </summary>
    public void Initialization(string name, int kill, bool isCommander = false, Sprite badgeSprite = null)
    {
        killText.text = kill.ToString();
        nameText.text = name;
        if(isCommander)
        {
            badge.gameObject.SetActive(true);
            if (badgeSprite != null)
            {
                badge.sprite = badgeSprite;
            }
        }
        else
        {
            badge.gameObject.SetActive(false);
        }
    }

    #endregion

}
