// Stand-in for UnityEngine's physics: Collider, BoxCollider (axis-aligned boxes in world space), Rigidbody,
// LayerMask and Physics.OverlapBoxNonAlloc. Trigger messages are sent by Engine after each fixed step.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>World box: the centre through the transform, the size times the lossy scale; rotation is ignored.</summary>
        internal void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public class Rigidbody : Component { }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
    }

    public static class Physics
    {
        /// <summary>Fills results with enabled colliders on live active objects of the mask's layers whose
        /// boxes overlap the axis-aligned box (orientation is ignored); returns how many.</summary>
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask)
        {
            int count = 0;
            foreach (BoxCollider c in Engine.colliders)
            {
                if (count == results.Length) break;
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.GetBounds(out Vector3 min, out Vector3 max);
                if (Engine.Overlap(center - halfExtents, center + halfExtents, min, max)) results[count++] = c;
            }
            return count;
        }
    }
}
