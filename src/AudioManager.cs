/*
 * Holds one music source and one shared sound-effect source. The first instance becomes the static
 * reference, and the music clip starts playing on wake. PlaySFX and PlaySnapSFX share the effect
 * source, so each swaps its clip and cuts off whatever effect was playing.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager reference;

    public AudioSource musicSource;
    public AudioSource sfxSource;

    public AudioClip musicClip;
    public AudioClip sfxClip;
    public AudioClip snapClip;

    void Awake()
    {
        if (reference == null)
        {
            reference = this;
        }
        else if (reference != null)
        {
            Destroy(this.gameObject);
        }
        musicSource.clip = musicClip;
        sfxSource.clip = sfxClip;
        musicSource.Play();
    }
    public void MuteMusic(bool doMute)
    {
        musicSource.mute = doMute;
    }
    public void MuteSFX(bool doMute)
    {
        sfxSource.mute = doMute;
    }
    public void PlaySFX()
    {
        sfxSource.clip = sfxClip;
        sfxSource.Play();
    }
    public void PlaySnapSFX()
    {
        sfxSource.clip = snapClip;
        sfxSource.Play();
    }
}
