// Stand-in for the Unity engine: GameObject, Transform and the player loop driven by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform { get; internal set; }
        public override string name { get; set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only flips the flag and, on activation, runs any Awake not yet run. Unity also
        /// calls OnEnable and OnDisable when an object's activity changes, which this stub never
        /// does.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) WakeUp();
        }

        // Awake runs once, when a component first finds itself in an active hierarchy.
        internal void WakeUp()
        {
            if (!activeInHierarchy) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                if (!mb.awoken) { mb.awoken = true; Engine.Call(mb, "Awake"); }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.WakeUp();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, new HashSet<Type>());

        internal Component AddComponent(Type type, HashSet<Type> filling)
        {
            var comp = Attach(type);
            Serialization.Fill(comp, filling);
            if (filling.Count == 0) WakeUp();
            return comp;
        }

        internal Component Attach(Type type)
        {
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.gameObject = this;
            if (comp is Transform t)
            {
                t.parent = transform.parent;
                t.children.AddRange(transform.children);
                foreach (var c in t.children) c.parent = t;
                if (t.parent != null) t.parent.children[t.parent.children.IndexOf(transform)] = t;
                t.localPosition = transform.localPosition;
                components[components.IndexOf(transform)] = t;
                transform = t;
            }
            else components.Add(comp);
            return comp;
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The root copy keeps the source's name, where Unity's Instantiate appends "(Clone)"
            // to it.
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            foreach (var comp in source.components)
                map[comp] = comp is Transform && comp.GetType() == typeof(Transform) ? copy.transform : copy.Attach(comp.GetType());
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects.ToArray())
                if (go.activeInHierarchy && (go.name == name || go.transform.Path().EndsWith("/" + name))) return go;
            return null;
        }

        // Calls the method on every component of this object that has it, private ones included.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var comp in components.ToArray())
            {
                var method = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1));
                if (method == null) continue;
                object[] args = value == null ? null : new[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType) };
                Engine.Invoke(method, comp, args);
            }
        }

        /// <summary>
        /// The options argument is ignored here, so a message that nobody receives is dropped
        /// silently. Unity, under RequireReceiver, logs an error in that case.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, value);
            foreach (var child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
        }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parent_; internal set => parent_ = value; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only positions add up along the parent chain here. Parent rotation and scale are not
        /// applied, unlike Unity's world position.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }

        internal string Path() => parent == null ? gameObject.name : parent.Path() + "/" + gameObject.name;
    }

    public class RectTransform : Transform
    {
        // Unity's default size for a new UI object.
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Advances only by the step sizes the host passes in, unlike Unity, where it follows
        /// wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The host's side of the player loop: one Step is one frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        const float Drag = 1f, RestSpeed = 0.05f;

        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;
            Input.NextFrame();
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var comp in go.components.ToArray())
                {
                    // Bodies move once per Step with a fixed linear drag and no gravity or
                    // collisions. Unity's physics runs on a fixed timestep and applies gravity by
                    // default.
                    if (comp is Rigidbody body && body.velocity.magnitude > 0f)
                    {
                        body.transform.position += body.velocity * dt;
                        body.velocity = body.velocity * Math.Max(0f, 1f - Drag * dt);
                        if (body.velocity.magnitude < RestSpeed) body.velocity = Vector3.zero;
                    }
                    // A disabled behaviour's coroutines pause here until it is enabled again,
                    // where Unity keeps running them. On an inactive object they also only pause,
                    // where Unity stops them.
                    if (!(comp is MonoBehaviour mb) || !mb.enabled || comp.destroyed || !go.activeInHierarchy) continue;
                    try
                    {
                        // Return values are dropped, so an IEnumerator Start never runs its body,
                        // where Unity runs it as a coroutine.
                        if (!mb.started) { mb.started = true; Call(mb, "Start"); }
                        Call(mb, "Update");
                        mb.RunCoroutines();
                    }
                    catch (Exception e) { Debug.LogError(e); }
                }
            }
        }

        /// <summary>Destroys every object and clears the engine's state.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) Object.DestroyImmediate(go);
            objects.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = Time.realtimeSinceStartup = 0f;
        }

        /// <summary>The renderer stand-in: the active objects with their texts and sprites.</summary>
        public static string Render()
        {
            var text = new StringBuilder();
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var comp in go.components)
                {
                    if (comp is UI.Text t && t.enabled && !string.IsNullOrEmpty(t.text)) text.AppendLine($"{go.transform.Path()}: \"{t.text}\"");
                    if (comp is UI.Image i && i.enabled && i.sprite != null) text.AppendLine($"{go.transform.Path()}: [{i.sprite.name}]");
                }
            }
            return text.ToString();
        }

        internal static void Call(object target, string method)
        {
            Invoke(target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null), target, null);
        }

        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            try { method?.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
