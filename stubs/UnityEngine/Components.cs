// Stand-in for the Unity engine (UnityEngine): physics, camera, renderer, sound and animation components, plain
// assets. Nothing is drawn or heard: a camera projects simply, sounds only keep their state. Own code, only the
// members the game and host/ call.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A box trigger: center and size in local space, scaled, not rotated.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Defaults to true here, whereas Unity's colliders default to not being triggers.
        /// </summary>
        public bool isTrigger = true;
        public Vector3 center;
        /// <summary>
        /// Unity's base Collider has no size; only BoxCollider has one.
        /// </summary>
        public Vector3 size = Vector3.one;

        public Rigidbody attachedRigidbody
        {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.TransformPoint(center), b = other.transform.TransformPoint(other.center);
            Vector3 ha = Vector3.Scale(transform.lossyScale, size) * 0.5f, hb = Vector3.Scale(other.transform.lossyScale, other.size) * 0.5f;
            return Mathf.Abs(a.x - b.x) < Mathf.Abs(ha.x) + Mathf.Abs(hb.x)
                && Mathf.Abs(a.y - b.y) < Mathf.Abs(ha.y) + Mathf.Abs(hb.y)
                && Mathf.Abs(a.z - b.z) < Mathf.Abs(ha.z) + Mathf.Abs(hb.z);
        }
    }

    /// <summary>
    /// Nothing is simulated: a force is only kept.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 lastForce, lastForcePosition;

        /// <summary>
        /// Only records the force; Unity applies it to the body during the physics step.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            lastForce = force;
            lastForcePosition = position;
        }
    }

    public class CharacterController : Collider { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// The first active, enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get {
                foreach (GameObject go in Engine.objects) {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float focal { get { return Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = Mathf.Max(local.z, 0.01f);
            return new Vector3(Screen.width * 0.5f + local.x * focal / z, Screen.height * 0.5f + local.y * focal / z, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 local = new Vector3((s.x - Screen.width * 0.5f) * s.z / focal, (s.y - Screen.height * 0.5f) * s.z / focal, s.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    /// <summary>
    /// Silent: keeps whether it plays, its volume and pitch.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>
    /// Keeps its parameters; no clip plays.
    /// </summary>
    public class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<string, bool> _params = new Dictionary<string, bool>();
        public string lastTrigger;
        public void SetTrigger(string name) { lastTrigger = name; }
        public void SetBool(string name, bool value) { _params[name] = value; }
        public bool GetBool(string name) { return _params.TryGetValue(name, out bool v) && v; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        [System.NonSerialized] Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 offset) { _offsets[name] = offset; }
        public Vector2 GetTextureOffset(string name) { return _offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Does nothing here; Unity merges the static meshes under the root for batching.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
