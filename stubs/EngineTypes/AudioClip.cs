// Stand-in for UnityEngine.AudioClip: a sound with a name and a length in seconds; no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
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
