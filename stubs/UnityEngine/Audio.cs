// Stand-in for the Unity engine (not the real engine): AudioClip and AudioSource; nothing is heard, plays are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        // every clip started, for the host to read
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }
}
