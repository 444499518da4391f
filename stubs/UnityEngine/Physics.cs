// Stand-in for Unity's physics: a ray tested against the BoxColliders of active objects, in world space.
namespace UnityEngine
{
    public class BoxCollider : Behaviour
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the collider is filled in; Unity's hit also gives the point, normal and distance.
        /// </summary>
        public BoxCollider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// This stub ignores layers and hits a box containing the origin at distance 0, while Unity
        /// skips the Ignore Raycast layer by default and misses colliders that contain the origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled || !go.activeInHierarchy)
                {
                    continue;
                }
                Vector3 from = go.transform.InverseTransformPoint(origin);
                Vector3 dir = go.transform.InverseTransformPoint(origin + direction) - from;
                float distance;
                if (HitsBox(from, dir, box.center - box.size * 0.5f, box.center + box.size * 0.5f, out distance) && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }

        // Slab test; distance is in units of the direction's length.
        private static bool HitsBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance)
        {
            float near = 0f, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            distance = 0f;
            if (d.x == 0f && d.y == 0f && d.z == 0f)
            {
                return false;
            }
            for (int i = 0; i < 3; i++)
            {
                if (ds[i] == 0f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return true;
        }
    }
}
