// Stand-in for UnityEngine's camera, colliders, rigidbodies and ray casts. Nothing is simulated:
// a ray from the camera hits the collider whose box lies under the screen point
// (screen coordinates are world coordinates); bodies keep what is set on them.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
        }
    }

    public struct RaycastHit
    {
        private Collider hitCollider;

        internal RaycastHit(Collider collider)
        {
            hitCollider = collider;
        }

        public Collider collider { get { return hitCollider; } }
    }

    public sealed class Camera : Behaviour
    {
        // The first active, enabled camera.
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindActive(typeof(Camera)))
                    if (((Camera)o).enabled)
                        return (Camera)o;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(new Vector3(pos.x, pos.y, transform.position.z), new Vector3(0f, 0f, 1f));
        }
    }

    public class Collider : Component
    {
        // The box around transform.position that a ray can hit (x and y are used).
        public Vector3 size = Vector3.one;
        public bool enabled = true;

        internal bool Contains(Vector3 point)
        {
            Vector3 center = transform.position;
            return System.Math.Abs(point.x - center.x) <= size.x / 2f && System.Math.Abs(point.y - center.y) <= size.y / 2f;
        }
    }

    public static class Physics
    {
        // Of the boxes under the point, the nearest to the camera (smallest z) is hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            Collider best = null;
            foreach (Object o in Engine.FindActive(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled && c.Contains(ray.origin) && (best == null || c.transform.position.z < best.transform.position.z))
                    best = c;
            }
            hitInfo = new RaycastHit(best);
            return best != null;
        }
    }

    // A collision as the host delivers it: the other object.
    public class Collision
    {
        private readonly GameObject other;

        public Collision(GameObject other)
        {
            this.other = other;
        }

        public GameObject gameObject { get { return other; } }
    }

    public class Collision2D
    {
        private readonly GameObject other;

        public Collision2D(GameObject other)
        {
            this.other = other;
        }

        public GameObject gameObject { get { return other; } }

        public Transform transform { get { return other != null ? other.transform : null; } }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    // position is the object's position; AddForce adds to the velocity (unit mass, one step).
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * Time.fixedDeltaTime;
        }
    }
}
