/*
 * Keeps the latest instance as a static handle and plays clips on its single source without
 * cutting off ones already playing.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    public AudioSource audioSource;
    public AudioClip undoSound;
    public AudioClip outOfMoveButtonPressSound;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        audioSource.PlayOneShot(clip, volume);
    }
}
