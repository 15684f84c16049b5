// Stand-in for the Unity engine (not Unity itself): objects, components and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        /// <summary>
        /// Component fields are copied through Serialization.CopyFields, which never touches
        /// enabled. A cloned behaviour therefore always comes out enabled, whereas Unity keeps the
        /// source's enabled state.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from) Serialization.CopyFields(from, (Component)pair.Value, map);
            copy.transform.SetParent(parent, worldPositionStays);
            copy.WakeUp();
            return (T)map[original];
        }
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        /// <summary>
        /// Destroys at once, where Unity defers Destroy to the end of the frame. Neither this nor
        /// DestroyImmediate calls OnDestroy, which Unity does.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);
        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyImmediate(child.gameObject);
                foreach (var comp in go.components) comp.destroyed = true;
                go.transform.SetParent(null, true);
                Engine.objects.Remove(go);
            }
            else if (obj is Component comp) comp.gameObject.components.Remove(comp);
            obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var comp in go.components)
                        if (comp is T t) return t;
            return null;
        }
        public override string ToString() => name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine();
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        public void StopAllCoroutines() { foreach (var co in coroutines) co.done = true; coroutines.Clear(); }
        public void StopCoroutine(Coroutine co) { if (co == null) return; co.done = true; coroutines.Remove(co); }

        // Runs a coroutine up to its next yield, as Unity does each frame.
        internal static void Step(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                if (Time.time < co.waitUntil) return;
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other: co.stack.Push(WaitFor(other)); return;
                    // WaitForEndOfFrame, like null or any other value, resumes on the next Step.
                    // Unity resumes WaitForEndOfFrame at the end of the same frame.
                    default: return;
                }
            }
            co.done = true;
        }
        static IEnumerator WaitFor(Coroutine other) { while (!other.done) yield return null; }

        internal void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray()) if (!co.done && Time.time >= co.waitUntil) Step(co);
            coroutines.RemoveAll(c => c.done);
        }
    }

    public static class Serialization
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly) yield return f;
        }

        static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static bool IsContent(Type t) => t != null && (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) && !t.IsAbstract;

        // Blank placeholder content for serialized fields that no prefab filled.
        internal static void Fill(Component comp, HashSet<Type> filling)
        {
            // Unity leaves an unassigned reference field null. Here each null GameObject or
            // component field gets a new child object, and a null array or list gets four of them,
            // unless its type is already being filled further up the chain.
            if (!filling.Add(comp.GetType())) return;
            foreach (var f in Fields(comp.GetType()))
            {
                if (f.GetValue(comp) != null) continue;
                Type element = ElementOf(f.FieldType);
                if (IsContent(f.FieldType) && !filling.Contains(f.FieldType))
                    f.SetValue(comp, Placeholder(comp, f.Name, f.FieldType, filling));
                else if (IsContent(element) && !filling.Contains(element))
                {
                    IList list = f.FieldType.IsArray ? Array.CreateInstance(element, 4) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < 4; i++)
                    {
                        object item = Placeholder(comp, f.Name + i, element, filling);
                        if (f.FieldType.IsArray) list[i] = item; else list.Add(item);
                    }
                    f.SetValue(comp, list);
                }
            }
            filling.Remove(comp.GetType());
        }

        static Object Placeholder(Component owner, string name, Type type, HashSet<Type> filling)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.AddComponent(type, filling);
        }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                object value = f.GetValue(from);
                if (value is Object o && o && map.TryGetValue(o, out var mapped)) value = mapped;
                else if (value is IList list && ElementOf(f.FieldType) is Type el && typeof(Object).IsAssignableFrom(el))
                {
                    IList copy = f.FieldType.IsArray ? Array.CreateInstance(el, list.Count) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < list.Count; i++)
                    {
                        object item = list[i] is Object io && io && map.TryGetValue(io, out var m) ? m : list[i];
                        if (f.FieldType.IsArray) copy[i] = item; else copy.Add(item);
                    }
                    value = copy;
                }
                // Only Object references are remapped to their clones. A list of other values, or
                // any other reference, is assigned as the same instance, so source and clone share
                // it. Unity copies serialized data instead.
                f.SetValue(to, value);
            }
        }
    }
}
