// Stand-in for UnityEngine.Renderer and the renderers the scripts use (MeshRenderer, SpriteRenderer, TrailRenderer).
// Nothing is drawn: each keeps what was set on it.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [System.NonSerialized] private bool ownMaterial;
        public int sortingOrder;

        // As in Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    Material instance = new Material();
                    if (m_Material != null)
                    {
                        instance.color = m_Material.color;
                        instance.name = m_Material.name + " (Instance)";
                    }
                    m_Material = instance;
                    ownMaterial = true;
                }
                return m_Material;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
    }
}
