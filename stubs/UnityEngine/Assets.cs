// Stand-in for the Unity engine's assets and scene components: asset bundles (zip archives here),
// textures, sprites, materials, renderers, colliders and raycasts, cameras, canvases, animators and
// audio. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>Size read from a PNG or JPEG header; bytes that are no image give 8x8.</summary>
        internal Texture2D(byte[] data)
        {
            width = height = 8;
            if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
            }
            for (int i = 2; data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                int marker = data[i + 1], length = BigEndian(data, i + 2, 2);
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    break;
                }
                i += 2 + length;
            }
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | data[at + i];
            return v;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    /// <summary>A zip archive: each entry an asset named by its file name without extension.</summary>
    public class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        internal static AssetBundle FromZip(byte[] data)
        {
            var bundle = new AssetBundle();
            using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name != string.Empty))
                {
                    string name = Path.GetFileNameWithoutExtension(entry.Name), ext = Path.GetExtension(entry.Name).ToLowerInvariant();
                    Object asset;
                    if (ext == ".png" || ext == ".jpg")
                    {
                        var bytes = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(bytes);
                        asset = new Texture2D(bytes.ToArray());
                    }
                    else
                    {
                        asset = new GameObject(name, true);
                    }
                    asset.name = name;
                    bundle.assets.Add(new KeyValuePair<string, Object>(entry.FullName.ToLowerInvariant(), asset));
                }
            }
            return bundle;
        }

        public Object mainAsset { get { return assets.Count > 0 ? assets[0].Value : null; } }

        public string[] GetAllAssetNames() { return assets.Select(a => a.Key).ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public Object LoadAsset(string name, Type type)
        {
            return assets.Select(a => a.Value).FirstOrDefault(a => type.IsInstanceOfType(a) && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object[] LoadAllAssets(Type type) { return assets.Select(a => a.Value).Where(type.IsInstanceOfType).ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) assets.ForEach(a => a.Value.destroyed = true);
            destroyed = true;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider of an active object that the ray passes through.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            // Only box colliders can be hit here, unlike Unity, which tests colliders of every
            // shape.
            foreach (BoxCollider box in Player.FindAll<BoxCollider>().Where(b => b.enabled))
            {
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin) - box.center;
                Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
                // Because near starts at 0, a ray that begins inside a box hits it at distance 0
                // here, unlike Unity, which ignores colliders that contain the ray's origin.
                float near = 0, far = float.MaxValue;
                if (!Slab(o.x, d.x, box.size.x / 2, ref near, ref far) || !Slab(o.y, d.y, box.size.y / 2, ref near, ref far)
                    || !Slab(o.z, d.z, box.size.z / 2, ref near, ref far) || near >= best) continue;
                best = near;
                // The hit carries only the collider here, whereas Unity also fills in the point,
                // normal and distance.
                hitInfo = new RaycastHit { collider = box };
            }
            return best < float.MaxValue;
        }

        static bool Slab(float origin, float dir, float half, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-8f) return Math.Abs(origin) <= half;
            float t1 = (-half - origin) / dir, t2 = (half - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return Player.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }

        /// <summary>
        /// This always gives a perspective ray from the camera's position and ignores orthographic,
        /// whereas Unity gives parallel rays for an orthographic camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            float x = (2 * position.x / Screen.width - 1) * tan * aspect, y = (2 * position.y / Screen.height - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class Canvas : Behaviour
    {
        public float planeDistance = 100;

        /// <summary>
        /// Does nothing here, whereas Unity lays out all canvases at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>Plays nothing; keeps the last state played.</summary>
    public class Animator : Behaviour
    {
        public string playedState { get; private set; }

        public void Play(string stateName) { playedState = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }

    public class AudioListener : Behaviour { }
}
