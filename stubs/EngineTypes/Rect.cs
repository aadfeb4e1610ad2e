// Stand-in for UnityEngine.Rect (position and size, as the scripts read them).
namespace UnityEngine
{
    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }
}
