// Stand-in for the Unity engine (not the real engine): AudioClip and AudioSource; nothing is heard, plays are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        // every clip started, for the host to read
        public List<AudioClip> played = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
    }
}
