// The game's sound effects, each played on the AudioSource beside it (silent while the sound toggle is off).
using UnityEngine;

public class Sounds : MonoBehaviour
{
    public static Sounds instance;

    public AudioClip ShootClip, BonusClip, LoseClip, ClickClip, UnlockClip, BuyClip;

    private AudioSource source;

    void Awake()
    {
        // The first instance is kept.
        if (instance == null)
            instance = this;
        source = GetComponent<AudioSource>();
    }

    public void Play(AudioClip clip, float pitch = 1f)
    {
        // Pitch belongs to the shared source, so it also shifts one-shots that are still playing.
        source.pitch = pitch;
        source.PlayOneShot(clip);
    }

    public void Shoot()
    {
        Play(ShootClip);
    }

    public void Bonus()
    {
        Play(BonusClip);
    }

    public void Lose()
    {
        Play(LoseClip);
    }

    public void Click()
    {
        Play(ClickClip);
    }

    public void Unlock()
    {
        Play(UnlockClip);
    }

    public void Buy()
    {
        Play(BuyClip);
    }
}
