// Stand-in for the Unity engine: 2D colliders and the overlap tests of Physics2D, made over the
// world bounds of the enabled box colliders of active objects. No physics simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 _size = new Vector2(1f, 1f);
        private Vector2 _offset;

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }

        public Vector2 offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        /// <summary>
        /// The box in world space: offset and size follow the object's scale.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(scale, _offset);
                return new Bounds(center, new Vector3(_size.x * Mathf.Abs(scale.x), _size.y * Mathf.Abs(scale.y), 0f));
            }
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Every layer but the engine's "Ignore Raycast" (2).
        /// </summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Collider2D OverlapPoint(Vector2 point)
        {
            List<Collider2D> found = Overlapping(point, point, DefaultRaycastLayers);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return OverlapPointAll(point, DefaultRaycastLayers);
        }

        /// <summary>
        /// The colliders on the mask's layers that hold the point, nearest the camera (lowest z)
        /// first.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            return Overlapping(point, point, layerMask).ToArray();
        }

        /// <summary>
        /// Fills results with the colliders that overlap the area between the two corners, as many
        /// as it holds, and returns how many it filled.
        /// </summary>
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask)
        {
            List<Collider2D> found = Overlapping(pointA, pointB, layerMask);
            int count = System.Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, count);
            return count;
        }

        private static List<Collider2D> Overlapping(Vector2 a, Vector2 b, int layerMask)
        {
            float minX = System.Math.Min(a.x, b.x);
            float maxX = System.Math.Max(a.x, b.x);
            float minY = System.Math.Min(a.y, b.y);
            float maxY = System.Math.Max(a.y, b.y);
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D collider in EngineHost.FindAll<Collider2D>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds bounds = collider.bounds;
                if (bounds.min.x <= maxX && bounds.max.x >= minX && bounds.min.y <= maxY && bounds.max.y >= minY)
                {
                    found.Add(collider);
                }
            }
            // OrderBy is stable, so colliders at the same depth keep the scene's order.
            return found.OrderBy(collider => collider.bounds.center.z).ToList();
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// The engine's built-in layers, then the project's own "Environment" and "GUIButton";
        /// -1 for any other name.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "Environment": return 8;
                case "GUIButton": return 9;
            }
            return -1;
        }
    }
}
