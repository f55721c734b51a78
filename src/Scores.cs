using UnityEngine;

/// <summary>
/// A character's entry on the leaderboard; the player's Id is -1, the bots' 0.
/// </summary>
public class Scores : MonoBehaviour
{
    public string userName;
    public int kill;
    public bool isCommander;
    public Sprite badgeSprite;
    public int Id;
}
