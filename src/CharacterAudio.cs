/*
 * Maps an AudioType to its clip and plays it with PlayOneShot on the shared audioSource.
 */
using UnityEngine;

/// <summary>
/// Plays a character's sounds through its AudioSource.
/// </summary>
public class CharacterAudio : MonoBehaviour
{
    public enum AudioType
    {
        deathAudio,
        hitAudio,
        helpScreamAudio,
    }

    public AudioSource audioSource;
    public AudioClip   deathAudio;
    public AudioClip   hitAudio;
    public AudioClip   helpScreamAudio;

    public void PlayAudio(AudioType p_Type)
    {
        switch (p_Type)
        {
            case AudioType.deathAudio:
                audioSource.PlayOneShot(deathAudio);
                break;
            case AudioType.hitAudio:
                audioSource.PlayOneShot(hitAudio);
                break;
            // Anything besides death or hit, including an out-of-range cast value, plays the help
            // scream.
            default:
                audioSource.PlayOneShot(helpScreamAudio);
                break;
        }
    }
}
