// Plain stand-in of the Unity engine (UnityEngine): physics, rendering, sound and the GUI label.
// Nothing is drawn or played: renderers keep their settings, and a played sound is written out.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled MeshCollider on an active object that the ray meets within maxDistance;
        /// a collider's shape is the unit cube around its object's origin, under its world transform.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            Vector3 dir = direction.normalized;
            foreach (var c in Engine.components.OfType<MeshCollider>().Where(c => c.enabled && c.gameObject.activeInHierarchy))
            {
                Vector3 o = c.transform.InverseTransformPoint(origin);
                Vector3 d = c.transform.InverseTransformPoint(origin + dir) - o;
                float near = 0, far = best;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        far = Math.Abs(o[i]) <= 0.5f ? far : -1;
                        continue;
                    }
                    float t1 = (-0.5f - o[i]) / d[i], t2 = (0.5f - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    best = near;
                    hitInfo.transform = c.transform;
                }
            }
            return hitInfo.transform != null;
        }

        /// <summary>One fixed step: gravity, then each active body moves by its velocity.</summary>
        internal static void Step()
        {
            foreach (var rb in Engine.components.OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToList())
            {
                if (rb.useGravity)
                {
                    rb.velocity += new Vector3(0, -9.81f, 0) * Time.fixedDeltaTime;
                }
                rb.position += rb.velocity * Time.fixedDeltaTime;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public Vector3 centerOfMass { get { return Vector3.zero; } }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>A force over one fixed step on a body of mass 1; the point is not used.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            velocity += force * Time.fixedDeltaTime;
        }
    }

    public class Collider : Behaviour
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Behaviour
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;

        public override string ToString() { return text; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUILayout
    {
        /// <summary>Kept for the host's screen.</summary>
        public static void Label(string text, GUIStyle style) { Engine.labels.Add(text); }
    }
}
