// Stand-in for the Unity engine: camera, physics, colliders, renderers, animator, audio and other components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera over the fixed Screen, looking along its transform's forward.</summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// This stub's camera is always orthographic, and its aspect follows Screen alone, while a
        /// Unity camera can be perspective and has its own settable aspect.
        /// </summary>
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographicSize, halfW = halfH * aspect;
            return new Vector3((local.x / halfW + 1) * 0.5f * Screen.width, (local.y / halfH + 1) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = orthographicSize, halfW = halfH * aspect;
            var local = new Vector3((position.x / Screen.width * 2 - 1) * halfW, (position.y / Screen.height * 2 - 1) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(int, int)> s_contacts = new HashSet<(int, int)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        /// <summary>
        /// Hits are tested against each enabled collider's axis-aligned bounds rather than its
        /// shape, as Unity does, and there is no layer mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if (c.bounds.IntersectRay(ray, out var d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        private static Collider[] Colliders() => UnityHost.FindAll(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>Moves the non-kinematic bodies and sends OnCollisionEnter when colliders start to touch.</summary>
        internal static void Step(float dt)
        {
            // Bodies pass through each other: unlike Unity, no collision response is applied and
            // no rotation is simulated. Only OnCollisionEnter is sent, never OnCollisionStay or
            // OnCollisionExit.
            var bodies = UnityHost.FindAll(typeof(Rigidbody)).Cast<Rigidbody>().Where(b => !b.isKinematic).ToArray();
            if (bodies.Length == 0) { s_contacts.Clear(); return; }
            foreach (var b in bodies)
            {
                if (b.useGravity) b.velocity += gravity * dt;
                b.velocity += b._force / b.mass * dt;
                b._force = Vector3.zero;
                b.transform.position += b.velocity * dt;
            }
            var all = Colliders();
            var touching = new HashSet<(int, int)>();
            foreach (var b in bodies)
            {
                foreach (var mine in b.GetComponentsInChildren<Collider>().Where(c => c.enabled))
                {
                    var bounds = mine.bounds;
                    foreach (var other in all)
                    {
                        if (other.attachedRigidbody == b || other._destroyed || !bounds.Intersects(other.bounds)) continue;
                        var key = mine._id < other._id ? (mine._id, other._id) : (other._id, mine._id);
                        if (!touching.Add(key) || s_contacts.Contains(key)) continue;
                        Send(mine, other);
                        Send(other, mine);
                    }
                }
            }
            s_contacts.Clear();
            s_contacts.UnionWith(touching);
        }

        private static void Send(Collider to, Collider other)
        {
            if (to._destroyed) return;
            var c = new Collision { collider = other };
            foreach (var mb in to.gameObject.GetComponents<MonoBehaviour>())
                if (!mb._destroyed) UnityHost.Call(mb, "OnCollisionEnter", c);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>World AABB of a local box, through the transform's position, rotation and scale.</summary>
        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var b = new Bounds(t.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            return b;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => WorldBox(transform, new Bounds(center, size));
    }

    public class Renderer : Component
    {
        /// <summary>Stand-in: the mesh's local box (a real renderer takes it from its mesh).</summary>
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => Collider.WorldBox(transform, localBounds);
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public Vector3 velocity;
        internal Vector3 _force;

        public void AddForce(Vector3 force) => _force += force;
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var d = transform.position - explosionPosition;
            var dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            var falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 1e-5f ? d / dist : Vector3.up) * explosionForce * falloff);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string _name;
        public bool IsName(string name) => name == _name || name == "Base Layer." + _name;
    }

    /// <summary>
    /// States are names. The current state starts at defaultState; AddTransition (stand-in) switches
    /// from one state to another after it has been current for some seconds.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private sealed class Transition { public string From, To; public float After; }

        public string defaultState = "Default";
        private string _state;
        private float _stateTime;
        private List<Transition> _transitions = new List<Transition>();

        public void AddTransition(string from, string to, float afterSeconds) =>
            _transitions.Add(new Transition { From = from, To = to, After = afterSeconds });

        private string currentState => _state ?? defaultState;
        public void Play(string stateName) { _state = stateName; _stateTime = 0; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _name = currentState };

        /// <summary>
        /// Ignored in this stub, while in Unity it sets an animator parameter that transitions can
        /// read.
        /// </summary>
        public void SetBool(string name, bool value) { }

        internal void Advance(float dt)
        {
            _stateTime += dt;
            while (true)
            {
                var t = _transitions.FirstOrDefault(x => x.From == currentState && _stateTime >= x.After);
                if (t == null) return;
                _stateTime -= t.After;
                _state = t.To;
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        /// <summary>
        /// This stub always answers true, while Unity's returns false when there is no clip to
        /// play.
        /// </summary>
        public bool Play() => true;
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// Plays nothing in this stub, unlike Unity, which plays the clip.
        /// </summary>
        public void Play() { }
    }

    public sealed class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// Unity's Texture2D has no parameterless constructor and needs at least a width and a
        /// height.
        /// </summary>
        public Texture2D() { }
    }
}
