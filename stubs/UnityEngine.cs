// Stand-in for the UnityEngine engine API (Unity is not on this machine): only the members the project calls.
// Objects, components, the transform hierarchy, behaviours with coroutines, and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        // A GameObject leaves the scene with all its children; a component is removed from its object.
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.DetachFromParent();
                go.Kill();
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.Kill();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class GameObject : Object
    {
        // Live objects in creation order, for the loop and raycasts.
        internal static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            live.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        // Attaches a new T; a MonoBehaviour's Awake runs at once.
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                MonoBehaviour.live.Add(mb);
                mb.CallMessage("Awake");
            }
            return c;
        }

        // The first component assignable to T, or null.
        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        internal void Kill()
        {
            destroyed = true;
            live.Remove(this);
            foreach (var c in components)
            {
                c.Kill();
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual void Kill() => destroyed = true;
    }

    public class MonoBehaviour : Component
    {
        // Live behaviours in creation order, and running coroutines in start order.
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool started;

        // Calls a parameterless method by name (any visibility, most derived first), as Unity does for Awake/Start/Update.
        internal void CallMessage(string message)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            object result = method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (result is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
        }

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine, EngineHost.frameCount);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Finish();

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner == this)
                {
                    c.Finish();
                }
            }
        }

        internal override void Kill()
        {
            base.Kill();
            live.Remove(this);
            StopAllCoroutines();
        }
    }

    // Opaque handle of a running coroutine.
    public sealed class Coroutine
    {
        // Tolerance so that sums of float frame steps meet their waits (3 x 0.1 >= 0.3).
        const float WaitEpsilon = 1e-5f;

        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal readonly int startFrame;
        internal bool done;
        float wait;
        float waited;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, int startFrame)
        {
            this.owner = owner;
            this.routine = routine;
            this.startFrame = startFrame;
        }

        // One frame of this coroutine: count down a wait, or resume the iterator.
        internal void Step(float deltaTime)
        {
            if (wait > 0f)
            {
                waited += deltaTime;
                if (waited + WaitEpsilon < wait)
                {
                    return;
                }
            }
            Advance();
        }

        internal void Advance()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch
            {
                Finish();
                throw;
            }
            if (!more)
            {
                Finish();
                return;
            }
            // Anything but WaitForSeconds (null, nested iterators ...) resumes next frame.
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
            waited = 0f;
        }

        internal void Finish()
        {
            done = true;
            MonoBehaviour.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => _parent;
        public Transform GetChild(int index) => children[index];

        // Reparents keeping the world position, rotation and (approximately) scale.
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            DetachFromParent();
            _parent = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Divide(scale, p.lossyScale);
        }

        internal void DetachFromParent()
        {
            _parent?.children.Remove(this);
            _parent = null;
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        // Product of the scales up the hierarchy (ignores skew from rotated parents).
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = _parent == null ? point : _parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        // World direction to local space, scale included (not normalised).
        internal Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = _parent == null ? vector : _parent.InverseTransformVector(vector);
            return Divide(Quaternion.Inverse(localRotation) * v, localScale);
        }

        // Componentwise a / b, leaving a component alone where b is zero.
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(
            b.x != 0f ? a.x / b.x : a.x, b.y != 0f ? a.y / b.y : a.y, b.z != 0f ? a.z / b.z : a.z);
    }

    public class Renderer : Component
    {
        Material instance;

        public Material sharedMaterial { get; set; }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null || sharedMaterial != instance)
                {
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    sharedMaterial = instance;
                }
                return instance;
            }
            set
            {
                sharedMaterial = value;
                instance = value;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        // Nothing is drawn here, so the shader is not kept.
        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Collider : Component { }

    // A unit box, -0.5..0.5 on each axis of its object's local space.
    public class BoxCollider : Collider { }

    public class Camera : Component
    {
        // Vertical, in degrees.
        public float fieldOfView { get; set; } = 60f;

        // Perspective ray through a pixel ((0,0) bottom left), from the camera position along its local +z.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = Screen.width, h = Screen.height;
            float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((2f * pos.x / w - 1f) * tan * (w / h), (2f * pos.y / h - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Physics
    {
        // Nearest BoxCollider of an active live object hit within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            foreach (var go in GameObject.live)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.components)
                {
                    if (!(c is BoxCollider))
                    {
                        continue;
                    }
                    Transform t = c.transform;
                    // In local space the ray parameter is still the world distance, as the direction is unit length.
                    Vector3 o = t.InverseTransformPoint(ray.origin);
                    Vector3 d = t.InverseTransformVector(ray.direction);
                    if (HitUnitBox(o, d, out float dist) && dist <= maxDistance && (!found || dist < hitInfo.distance))
                    {
                        found = true;
                        hitInfo = new RaycastHit
                        {
                            transform = t,
                            distance = dist,
                        };
                    }
                }
            }
            return found;
        }

        // Slab test against -0.5..0.5; a ray starting inside the box does not hit it.
        static bool HitUnitBox(Vector3 o, Vector3 d, out float entry)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                if (MathF.Abs(di) < 1e-12f)
                {
                    if (oi < -0.5f || oi > 0.5f)
                    {
                        entry = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (-0.5f - oi) / di, t2 = (0.5f - oi) / di;
                tMin = MathF.Max(tMin, MathF.Min(t1, t2));
                tMax = MathF.Min(tMax, MathF.Max(t1, t2));
            }
            entry = tMin;
            return tMin <= tMax && tMin >= 0f;
        }
    }

    public class ParticleSystem : Component
    {
        // Nothing is drawn here: playing only sets the flag.
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    // The engine's frame, called by the host program and tests as the engine would.
    public static class EngineHost
    {
        internal static int frameCount;

        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.realtimeSinceStartup += deltaTime;

            // Behaviours added during this frame start next frame.
            foreach (var mb in MonoBehaviour.live.ToArray())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!mb.started)
                {
                    mb.started = true;
                    mb.CallMessage("Start");
                    if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                }
                mb.CallMessage("Update");
            }

            // Coroutines started this frame already ran to their first yield.
            foreach (var c in MonoBehaviour.coroutines.ToArray())
            {
                if (c.done || c.startFrame == frameCount || !c.owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                c.Step(deltaTime);
            }

            DG.Tweening.DOTween.Step(deltaTime);
        }
    }
}
