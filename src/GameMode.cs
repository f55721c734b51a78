/// <summary>
/// Match rules read on a death: in Normal a slain bot respawns, and in DeathMatch DeathMatchControl
/// runs instead.
/// </summary>
public enum GameMode
{
    Normal,
    DeathMatch
}
