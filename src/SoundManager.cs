/*
 * A singleton that plays one-shot clips through this object's AudioSource, with a random pitch on
 * each call.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    AudioSource _audSound;
    public static SoundManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _audSound = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip)
    {      
        // A pitch between 0.9 and 1.1 keeps repeated clips from sounding identical.
        _audSound.pitch = Random.Range(0.9f, 1.1f);
        _audSound.PlayOneShot(clip);
    }
}
