// Stand-in for UnityEngine.Sprite: an image asset; nothing is drawn, so it carries only its name.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
