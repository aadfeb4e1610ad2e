// Stand-in for UnityEngine.AudioClip: a sound with a name and a length in seconds; no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        private AudioClip()
        {
        }

        internal static AudioClip Placeholder(string name, float seconds)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = seconds;
            return clip;
        }
    }
}
