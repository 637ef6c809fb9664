/*
 * Plays the bomb sound once when the object awakes, and only while music is on.
 */
using UnityEngine;

/// <summary>
/// 鱼雷爆炸的音效
/// </summary>
public class ExplosionSound : MonoBehaviour
{
    void Awake()
    {
        if (MusicManager.instance != null && MusicManager.instance.IsMusicOn)
        {
            MusicManager.instance.PlayBomb();
        }
    }
}
