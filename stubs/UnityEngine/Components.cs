// Stand-in for UnityEngine (Unity cannot be had here): assets (Sprite, Shader, Material, TextAsset, AudioClip)
// and components (renderers, audio, physics that only records or moves, Camera, Canvas, ParticleSystem),
// with Physics.Raycast against box colliders. Nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new Shader carrying the requested name, even a name that exists
        /// nowhere, unlike Unity, which returns null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public int emitted;
        /// <summary>
        /// Only adds count to emitted, so no particles exist or move, unlike Unity, which spawns
        /// count particles.
        /// </summary>
        public void Emit(int count) => emitted += count;
    }

    public class Canvas : Behaviour { }

    // Records state only: no sound, and a played clip stays "playing" until Stop.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;
        public int oneShots;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// volumeScale is ignored and nothing is heard, whereas Unity plays the clip once at that
        /// volume without changing clip.
        /// </summary>
        public void PlayOneShot(AudioClip shot, float volumeScale = 1f) { lastOneShot = shot; oneShots++; }
    }

    // Does not simulate: forces are only summed up.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, force;

        public void AddForce(Vector3 f) { force += f; }
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void Sleep() { velocity = Vector3.zero; }
        /// <summary>
        /// Empty body, unlike Unity, which wakes a sleeping body; here nothing ever sleeps or
        /// moves.
        /// </summary>
        public void WakeUp() { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    // Moves without collisions.
    public class CharacterController : Collider
    {
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out RaycastHit _, maxDistance, layerMask);

        // Nearest enabled BoxCollider of an active GameObject whose layer is in the mask; the box is axis aligned
        // in world space; a ray starting inside a box does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (GameObject g in Engine.gameObjects)
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (Component c in g.components)
                {
                    if (!(c is BoxCollider box) || !box.enabled) continue;
                    Vector3 centre = g.transform.TransformPoint(box.center), s = g.transform.lossyScale;
                    Vector3 ext = new Vector3(Math.Abs(box.size.x * s.x), Math.Abs(box.size.y * s.y), Math.Abs(box.size.z * s.z)) / 2f;
                    if (Slab(ray, centre - ext, centre + ext, out float d) && d <= maxDistance && (!hit || d < hitInfo.distance))
                    {
                        hit = true;
                        hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = box };
                    }
                }
            }
            return hit;
        }

        static bool Slab(Ray r, Vector3 min, Vector3 max, out float enter)
        {
            double t0 = double.NegativeInfinity, t1 = double.PositiveInfinity;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            enter = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                double a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
            }
            if (t0 < 0 || t0 > t1) return false;
            enter = (float)t0;
            return true;
        }
    }

    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    // Always orthographic in its maths; forward is the camera's +z.
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active GameObject tagged "MainCamera", in creation order.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.gameObjects)
                    if (g.activeInHierarchy && g.tag == "MainCamera")
                        foreach (Component c in g.components)
                            if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Transform t = transform;
            float h = orthographicSize;
            Vector3 origin = t.position + t.right * ((screen.x / Screen.width - 0.5f) * 2f * h * aspect)
                                        + t.up * ((screen.y / Screen.height - 0.5f) * 2f * h);
            return new Ray(origin, t.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = orthographicSize;
            return new Vector3((local.x / (2f * h * aspect) + 0.5f) * Screen.width, (local.y / (2f * h) + 0.5f) * Screen.height, local.z);
        }
    }
}
