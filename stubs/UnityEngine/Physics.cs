// Stand-in for the Unity engine's physics (UnityEngine): spheres only, for triggers and raycasts.
// Nothing is simulated; bodies move only as the scripts move them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>Centred on its object; world radius = radius × the largest component of its localScale.</summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>
        /// This uses only the object's own localScale, whereas Unity also applies the parents'
        /// scale.
        /// </summary>
        internal float worldRadius => radius * MathF.Max(transform.localScale.x, MathF.Max(transform.localScale.y, transform.localScale.z));
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public struct LayerMask
    {
        static readonly string[] builtInLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Custom layer names give -1 here, while Unity returns their index.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(builtInLayers, layerName);
    }

    public static class Physics
    {
        internal static readonly HashSet<(SphereCollider, SphereCollider)> overlaps = new HashSet<(SphereCollider, SphereCollider)>();

        static SphereCollider[] Spheres() => Object.FindObjectsOfType<SphereCollider>().Where(s => s.enabled).ToArray();

        /// <summary>The nearest sphere the ray meets, skipping layer "Ignore Raycast" and spheres that hold the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 ray = direction.normalized;
            foreach (SphereCollider sphere in Spheres().Where(s => s.gameObject.layer != 2))
            {
                Vector3 toCentre = sphere.transform.position - origin;
                float radiusSq = sphere.worldRadius * sphere.worldRadius;
                float along = Vector3.Dot(toCentre, ray);
                float missSq = toCentre.sqrMagnitude - along * along;
                if (toCentre.sqrMagnitude <= radiusSq || along <= 0 || missSq > radiusSq)
                {
                    continue;
                }
                float distance = along - MathF.Sqrt(radiusSq - missSq);
                if (distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.collider = sphere;
                    hitInfo.point = origin + ray * distance;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>OnTriggerEnter to both sides of each pair that starts to overlap, when one side has a Rigidbody.</summary>
        internal static void CheckTriggers()
        {
            SphereCollider[] spheres = Spheres();
            var entered = new List<(SphereCollider, SphereCollider)>();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Length; i++)
            {
                for (int j = i + 1; j < spheres.Length; j++)
                {
                    var pair = (spheres[i], spheres[j]);
                    bool touching = Vector3.Distance(spheres[i].transform.position, spheres[j].transform.position) < spheres[i].worldRadius + spheres[j].worldRadius;
                    if (touching && (HasBody(spheres[i]) || HasBody(spheres[j])))
                    {
                        now.Add(pair);
                        if (!overlaps.Contains(pair))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
            foreach (var (a, b) in entered)
            {
                // Only OnTriggerEnter is sent here, whereas Unity also sends OnTriggerStay and
                // OnTriggerExit and needs one of the two colliders marked as a trigger, for which
                // this stub has no field.
                a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Host.Send(m, "OnTriggerEnter", b));
                b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Host.Send(m, "OnTriggerEnter", a));
            }
        }

        static bool HasBody(Component collider)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<Rigidbody>() != null) return true;
            }
            return false;
        }
    }
}
