// Stand-in for Unity's camera, physics raycast, colliders, renderers, materials, textures and sprites (UnityEngine).
// The (orthographic) camera projects from its transform, its orthographicSize and the Screen size; bounds are the
// world axis-aligned boxes of local boxes; Physics.Raycast tests the oriented boxes of active, enabled BoxColliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float near = 0.3f;   // Unity's default near clip plane: rays start there

        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        // the first active, enabled camera tagged "MainCamera"
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 ToWorld(Vector3 cam) => transform.position + transform.rotation * cam;

        // viewport (0..1, 0..1, z = distance along the camera's forward) <-> world
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = orthographicSize;
            return ToWorld(new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z));
        }
        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 c = ToCamera(world);
            float h = orthographicSize;
            return new Vector3(c.x / (h * aspect) * 0.5f + 0.5f, c.y / h * 0.5f + 0.5f, c.z);
        }

        // screen = pixels, (0, 0) bottom left, (Screen.width, Screen.height) top right
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 world) => ViewportToScreenPoint(WorldToViewportPoint(world));

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 v = ScreenToViewportPoint(p);
            Vector3 start = ViewportToWorldPoint(new Vector3(v.x, v.y, near));
            return new Ray(start, transform.forward);
        }
    }

    public static class Physics
    {
        // nearest hit within maxDistance on an active, enabled BoxCollider; a ray starting inside a box does not hit it
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.Raycast(ray, out RaycastHit hit, maxDistance) || (found && hit.distance >= hitInfo.distance)) continue;
                found = true;
                hitInfo = hit;
            }
            return found;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        public Bounds bounds => Bounds.OfLocalBox(transform, center, size);

        // this collider alone, as Physics.Raycast tests it
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !Intersect(ray, out float t) || t > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = t, point = ray.origin + ray.direction * t };
            return true;
        }

        // slab test in the box's local space; t is the world distance along the (unit) ray direction
        internal bool Intersect(Ray ray, out float t)
        {
            t = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - Math.Abs(size[i]) / 2, hi = center[i] + Math.Abs(size[i]) / 2;
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            if (!(tmin >= 0)) return false;
            t = tmin;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; } = Vector2.zero;
        public virtual Bounds bounds => Bounds.OfLocalBox(transform, offset, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds => Bounds.OfLocalBox(transform, offset, new Vector3(size.x, size.y, 0));
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        // the drawn box in the object's own space (unit box unless the host sets it)
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => Bounds.OfLocalBox(transform, localBounds.center, localBounds.size);

        // like Unity: a copy shares sharedMaterial; reading material gives this renderer its own copy of it
        public Material sharedMaterial { get; set; }
        [NotCopied] Material ownMaterial;
        public Material material
        {
            get
            {
                if (ownMaterial == null || !ReferenceEquals(ownMaterial, sharedMaterial))
                    sharedMaterial = ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return ownMaterial;
            }
            set { sharedMaterial = ownMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture { get; set; }

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) =>
            colors.TryGetValue(propertyName, out Color c) ? c : propertyName == "_Color" ? Color.white : new Color(0, 0, 0, 0);
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public enum TextureFormat { RGB565 = 7 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        // reads the size from the PNG header (signature, then the IHDR chunk)
        public bool LoadImage(byte[] data)
        {
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (data[i] != sig[i]) return false;
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
            width = ReadBigEndian(data, 16);
            height = ReadBigEndian(data, 20);
            return true;
        }

        static int ReadBigEndian(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite();
    }
}
