/*
 * Plays clips from the clips array by index as one-shots on a single AudioSource; StopPlaying
 * stops that source, cutting every sound it is playing.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [SerializeField] public AudioSource soundsAudioSource;

    [SerializeField] public AudioClip[] clips;

    public void PlaySound(int id)
    {
        soundsAudioSource.PlayOneShot(clips[id]);
    }

    public void StopPlaying()
    {
        soundsAudioSource.Stop();
    }
}
