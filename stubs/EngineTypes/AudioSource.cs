// Stand-in for UnityEngine.AudioSource: nothing is heard; Play records the clip it would play.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        // The clip of every Play call, in order (null when no clip was set).
        [System.NonSerialized]
        public readonly List<AudioClip> PlayedClips = new List<AudioClip>();

        public void Play()
        {
            PlayedClips.Add(clip);
        }
    }
}
