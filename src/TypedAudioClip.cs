/*
 * Pairs a sound type with its clip; GetClip returns the first matching entry's clip, or null if
 * none matches.
 */
using UnityEngine;

[System.Serializable]
public class TypedAudioClip
{
    public AudioClipType type;
    public AudioClip source;
    public static AudioClip GetClip(AudioClipType type, TypedAudioClip[] clips)
    {
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].type == type)
            {
                return clips[i].source;
            }
        }
        return null;
    }
}
