// Stand-in for UnityEngine.Material: keeps the colour set on it.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }
}
