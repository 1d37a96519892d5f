// Stand-in for the Unity engine: the built-in components and assets that src/ uses, UI and scene
// loading, with only the members that src/ calls (see README). Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, int> integers = new Dictionary<string, int>();

        /// <summary>
        /// Host side: every trigger set, in order (there is no state machine to take them).
        /// </summary>
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);

        public int GetInteger(string name) => integers.TryGetValue(name, out var value) ? value : 0;

        public void SetInteger(string name, int value) => integers[name] = value;

        public static int StringToHash(string name) => name.GetHashCode();

        internal override void Cloned()
        {
            integers = new Dictionary<string, int>(integers);
            triggers = new List<string>(triggers);
        }
    }

    public class Renderer : Component
    {
        Material own;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        /// <summary>
        /// Each renderer has a material of its own.
        /// </summary>
        public Material material
        {
            get => own ??= new Material();
            set => own = value;
        }

        internal override void Cloned() => own = own?.Copy();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public Color startColor, endColor;
        public float startWidth, endWidth;

        public int positionCount => points.Length;

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, points.Length);
            Array.Copy(points, positions, count);
            return count;
        }

        /// <summary>
        /// Lays the line through these points.
        /// </summary>
        public void SetPositions(Vector3[] positions) => points = (Vector3[])positions.Clone();
    }

    public class Material
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors.TryGetValue(name, out var value) ? value : new Color();

        internal Material Copy() => new Material { colors = new Dictionary<string, Color>(colors), mainTexture = mainTexture };
    }

    public enum FilterMode { Point, Bilinear }

    public class Texture
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    /// <summary>
    /// A blank font: its material holds a blank glyph texture.
    /// </summary>
    public class Font
    {
        public Material material = new Material { mainTexture = new Texture() };
    }

    public class Sprite : Object { }

    public class Canvas : Behaviour { }

    public class Rigidbody2D : Component
    {
        internal Vector2? target;

        public Vector2 position => transform.position;

        /// <summary>
        /// The body moves there in this frame's physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => target = position;
    }

    /// <summary>
    /// What the plain physics asks of a collider: is it a trigger, and does it hold a point.
    /// </summary>
    internal interface IShape
    {
        bool Trigger { get; }
        bool Holds(Vector3 point);
    }

    public abstract class Collider2D : Behaviour, IShape
    {
        public bool isTrigger;

        bool IShape.Trigger => isTrigger;

        bool IShape.Holds(Vector3 point) => Holds((Vector2)(point - transform.position));

        /// <summary>
        /// Whether the point, relative to the object's position, lies in the collider.
        /// </summary>
        internal abstract bool Holds(Vector2 offset);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override bool Holds(Vector2 offset) => Math.Abs(offset.x) <= size.x / 2 && Math.Abs(offset.y) <= size.y / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Holds(Vector2 offset) => offset.magnitude <= radius;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        public float edgeRadius;

        /// <summary>
        /// Within edgeRadius of one of the segments between the points.
        /// </summary>
        internal override bool Holds(Vector2 offset)
        {
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = points[i], ab = points[i + 1] - a, ap = offset - a;
                float length = ab.x * ab.x + ab.y * ab.y;
                float t = length == 0 ? 0 : Math.Clamp((ap.x * ab.x + ap.y * ab.y) / length, 0f, 1f);
                if ((ap - ab * t).magnitude <= edgeRadius)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A 3D collider: a unit box about the object's position.
    /// </summary>
    public class Collider : Component, IShape
    {
        public bool isTrigger;

        bool IShape.Trigger => isTrigger;

        bool IShape.Holds(Vector3 point)
        {
            var d = point - transform.position;
            return Math.Abs(d.x) <= 0.5f && Math.Abs(d.y) <= 0.5f && Math.Abs(d.z) <= 0.5f;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Lets `using UnityEngine.Rendering;` resolve; src/ uses nothing in this namespace.
    /// </summary>
    internal static class Namespace { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending, active;

        /// <summary>
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>
        /// Host side: what loading the scene of that name builds, as a scene file would hold it.
        /// </summary>
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;
    }
}
