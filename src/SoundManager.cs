/*
 * A single shared instance plays clips chosen by type as one-shots through one AudioSource. The
 * volume setter changes that source's volume, so it scales every clip.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource audioSource;
    public TypedAudioClip[] soundClips;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void PlaySound(AudioClipType type)
    {
        audioSource.PlayOneShot(TypedAudioClip.GetClip(type, soundClips));
    }

    public void SoundVolumeSetter(float v)
    {
        audioSource.volume = v;
    }
}
