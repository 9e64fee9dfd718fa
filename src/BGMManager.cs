/*
 * Plays background music and swaps tracks with a fade: ChangeBGM starts lowering the volume by one
 * per second, and once it reaches 0 the queued clip starts at full volume.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip STAGE1;
    public AudioClip STAGE2;
    public AudioClip STAGE3;
    public AudioClip STAGE4;
    public AudioClip STAGE5;
    public AudioClip test;

    bool fading;
    AudioClip nextBGM;
    void Start()
    {
        audioSource.clip = test;
        audioSource.Play();
        audioSource.volume = 1;
    }

    void Update()
    {
        if (fading)
        {
            audioSource.volume -= Time.deltaTime;
        }
        if (audioSource.volume == 0)
        {
            fading = false;
            audioSource.volume = 1;
            audioSource.Stop();
            audioSource.clip = nextBGM;
            audioSource.Play();
        }

    }
    
    public void ChangeBGM(AudioClip newBGM)
    {
        fading = true;
        nextBGM = newBGM;
    }
}
