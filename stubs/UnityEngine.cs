// Stand-in for the Unity engine (objects, components, lifecycle, coroutines and the frame loop),
// which can't be had here. Only the members the game calls, plus the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && !this; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            clone.AwakeTree();
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            (clone is Component c ? c.transform : ((GameObject)(Object)clone).transform).position = position;
            return clone;
        }

        /// <summary>Copies public fields as Unity serializes them; references into the cloned tree
        /// point at the clone's own objects.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Only public instance fields are copied here. Unity also copies private fields marked
            // SerializeField, which clones here keep at their defaults.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(from);
                // An array is not a generic type, so a cloned array field shares the source's
                // array and its Object elements are not remapped; Unity gives the clone its own
                // copy.
                if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                else if (v is IList list && f.FieldType.IsGenericType)
                {
                    var copy = (IList)Activator.CreateInstance(f.FieldType);
                    foreach (object item in list)
                        copy.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
                    v = copy;
                }
                f.SetValue(to, v);
            }
        }

        /// <summary>Removes a GameObject and its children at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.pendingDestroy.Add(obj);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineLoop.Live(type).Where(o => (o as GameObject ?? ((Component)o).gameObject).activeInHierarchy).ToList();
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            // Activation here runs only Awake, once per behaviour. Unity also calls OnEnable on
            // every activation, which this stub never calls.
            if (was && !activeInHierarchy) ForTree(b => b.Disabled());
            else if (!was && activeInHierarchy) AwakeTree();
        }

        internal void ForTree(Action<MonoBehaviour> action)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) action(b);
            foreach (var child in transform.children.ToList()) child.gameObject.ForTree(action);
        }

        /// <summary>Runs Awake once on every behaviour that is now active in the hierarchy.</summary>
        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.AwakeOnce();
            foreach (var child in transform.children.ToList()) child.gameObject.AwakeTree();
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name);
            clone._active = _active;
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localEulerAngles = transform.localEulerAngles;
            clone.transform.localScale = transform.localScale;
            foreach (var c in components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in transform.children)
            {
                var childClone = child.gameObject.CloneTree(map);
                childClone.transform.SetParentLocal(clone.transform);
            }
            return clone;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour b) b.AwakeOnce();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message such as Awake or Update by name, private ones too.</summary>
        internal void Call(string method)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(GetType(), method)] = m;
            }
            try
            {
                m?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                // The exception leaves Frame and skips the rest of that frame, whereas Unity logs
                // it and goes on with the next behaviour.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal void AwakeOnce()
        {
            if (awoken || destroyed) return;
            awoken = true;
            Call("Awake");
        }

        internal void Disabled()
        {
            if (!awoken) return;
            StopAllCoroutines();
            Call("OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            // Starting on an inactive or destroyed object silently returns a finished coroutine
            // here, where Unity logs an error.
            if (!gameObject.activeInHierarchy || destroyed)
            {
                co.done = true;
                return co;
            }
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { routine.done = true; }

        public void StopAllCoroutines()
        {
            foreach (var co in EngineLoop.coroutines.Where(c => c.owner == this)) co.done = true;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal readonly int startFrame = EngineLoop.frameCount;
        object waiting;
        float until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs the routine to its next yield unless what it waits for isn't over.</summary>
        internal void Step()
        {
            if (done) return;
            // A yielded IEnumerator is treated here as a one-frame wait, whereas Unity runs it as
            // a nested coroutine and waits for it to finish.
            if (waiting is Coroutine inner && !inner.done) return;
            if (waiting is WaitForSeconds && Time.time < until) return;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            waiting = routine.Current;
            if (waiting is WaitForSeconds w) until = Time.time + w.seconds;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        Vector3 _euler;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                bool was = gameObject.activeInHierarchy;
                SetParentLocal(value);
                position = world;
                if (was && !gameObject.activeInHierarchy) gameObject.ForTree(b => b.Disabled());
                else if (!was) gameObject.AwakeTree();
            }
        }

        /// <summary>The children, as Unity's foreach over a transform gives them.</summary>
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal void SetParentLocal(Transform value)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = value;
            if (value != null) value.children.Add(this);
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored here: world position is the sum of local
            // positions up the chain, where Unity applies each parent's rotation and scale.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return _euler; }
            set { _euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active Camera is taken here, whereas Unity picks the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return EngineLoop.Live(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy); } }
    }

    public class Animation : Behaviour
    {
        public string clip;
        public void Play(string animation) { clip = animation; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Folder of the game's resources; the host may point it elsewhere.</summary>
        public static string root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return EngineLoop.Live(typeof(T)).Cast<T>().ToArray(); }

        public static T Load<T>(string path) where T : Object
        {
            string file = System.IO.Path.Combine(root, path + ".txt");
            if (!System.IO.File.Exists(file)) return null;
            // Only TextAsset can be loaded here; any other T gives null, unlike Unity.
            return new TextAsset { name = path, text = System.IO.File.ReadAllText(file) } as T;
        }
    }

    /// <summary>The host's part of the engine: runs frames and clears the scene.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        internal static IEnumerable<Object> Live(Type type)
        {
            foreach (var go in objects.ToList())
            {
                if (go.destroyed) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static int frameCount;

        /// <summary>Runs one frame of the given real length; input, if any, is handled at its
        /// start, before the behaviours update.</summary>
        public static void Frame(float realSeconds, Action input = null)
        {
            frameCount++;
            Time.Advance(realSeconds);
            input?.Invoke();
            var behaviours = Live(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                if (!b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
                // Only Start and Update are called here; FixedUpdate and LateUpdate, which Unity
                // calls each frame, never run.
                b.Call("Update");
            }
            foreach (var co in coroutines.Where(c => c.startFrame != frameCount).ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Rigidbody body in Live(typeof(Rigidbody)).ToList())
            {
                if (!body.gameObject.activeInHierarchy) continue;
                // Bodies move once per frame by velocity times deltaTime, with no gravity, drag or
                // collision, where Unity moves them in physics steps of fixedDeltaTime.
                Vector3 step = body.velocity * Time.deltaTime;
                if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) step.x = 0;
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) step.y = 0;
                if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) step.z = 0;
                body.transform.position = body.transform.position + step;
            }
            FlushDestroys();
            Input.EndFrame();
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                // Only GameObjects are removed here; a Component passed to Destroy is dropped with
                // no effect, unlike Unity, which removes that component.
                if (obj is GameObject go)
                {
                    DestroyBranch(go);
                    go.transform.SetParentLocal(null);
                }
            }
        }

        static void DestroyBranch(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
            {
                if (active) b.Disabled();
                b.Call("OnDestroy");
                b.destroyed = true;
            }
            foreach (var child in go.transform.children.ToList()) DestroyBranch(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>Destroys every object and clears the engine's state, for a new scene.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) Object.Destroy(go);
            FlushDestroys();
            objects.Clear();
            coroutines.Clear();
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
        }
    }
}
