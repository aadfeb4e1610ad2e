// Stand-in for UnityEngine.ParticleSystem: nothing is emitted; it counts the Play calls.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        // Every Play call counted.
        [System.NonSerialized]
        public int PlayCount;

        public void Play()
        {
            PlayCount++;
        }
    }
}
