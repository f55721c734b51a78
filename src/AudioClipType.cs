/// <summary>
/// Which sound a clip serves, matched by SoundManager's typed clips.
/// </summary>
public enum AudioClipType
{
    Button,
    SelectItem,
    Fire,
    AIFire
}
