/*
 * Plays sound effects through one AudioSource on this object. Each named Play method passes its
 * clip to Play, which does nothing while IsMusicOn is false or the clip is unassigned. PlayOneShot
 * lets several effects overlap on the same source.
 */
using UnityEngine;

/// <summary>
/// 音效：音乐开着时用 AudioSource 播放各个音效片段。
/// </summary>
public class MusicManager : MonoBehaviour {
    public static MusicManager instance;
    public bool IsMusicOn = true;
    public AudioClip coinClip;
    public AudioClip jumpClip;
    public AudioClip slideClip;
    public AudioClip bombClip;
    public AudioClip bombBoomClip;
    public AudioClip missileBoomClip;
    public AudioClip resurrectClip;
    public AudioClip winClapClip;
    private AudioSource audioSource;

    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
        // Adding a source when none exists lets the component work on an object that has no
        // AudioSource of its own.
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void Play(AudioClip clip)
    {
        if (IsMusicOn && clip != null)
            audioSource.PlayOneShot(clip);
    }

    public void PlayCoin() { Play(coinClip); }
    public void PlayJump() { Play(jumpClip); }
    public void PlaySlide() { Play(slideClip); }
    public void PlayBomb() { Play(bombClip); }
    public void PlayBombBoom() { Play(bombBoomClip); }
    public void PlayMissileBoom() { Play(missileBoomClip); }
    public void PlayResurrect() { Play(resurrectClip); }
    public void PlayWinClap() { Play(winClapClip); }
}
