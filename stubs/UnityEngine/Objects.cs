// Stand-in for the game engine (see README): objects, components, transforms and their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        /// <summary>A GameObject or component is copied with its whole hierarchy, live; anything else shallowly.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Engine.CloneTree(go, new Dictionary<Object, Object>());
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                Engine.CloneTree(c.gameObject, map);
                return (T)map[c];
            }
            return (T)(original is Material m ? m.Copy() : original.ShallowCopy());
        }

        public static void Destroy(Object obj) => Engine.pendingDestroys.Add(obj);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).keep = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.live.Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.components).OfType<T>().Where(c => !c.destroyed).ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, keep;
        public int layer;

        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(t);
            Engine.live.Add(this);
            foreach (var type in components.Where(c => c != typeof(RectTransform) && c != typeof(Transform))) AddComponent(type);
        }

        internal GameObject(bool copy) { }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Self, then the children depth first; inactive objects are skipped.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!g.activeInHierarchy) return;
                list.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
                foreach (var child in g.transform.children) Walk(child.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        /// <summary>Called on a fresh copy made by Instantiate, to drop state it must not share.</summary>
        internal virtual void OnCopied() { }
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal override void OnCopied() { started = false; coroutines = new List<Coroutine>(); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float until;
        internal int lastFrame = -1;
        internal bool done;
    }

    public class WaitForSecondsRealtime
    {
        public float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class Transform : Component
    {
        Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentT;
            set
            {
                var (p, r, s) = (position, rotation, lossyScale);
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                var ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        internal void SetParentRaw(Transform p) { parentT = p; p?.children.Add(this); }
        internal override void OnCopied() { children = new List<Transform>(); }

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var s = lossyScale;
            var l = Quaternion.Inverse(rotation) * v;
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
        public Vector3 InverseTransformPoint(Vector3 p) => InverseTransformVector(p - position);
    }

    /// <summary>A UI transform: a size around its position, which is its place on the screen.</summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var r = rect.rect;
            var p = rect.position;
            return new Rect(p.x + r.x, p.y + r.y, r.width, r.height).Contains(screenPoint);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class ExecuteInEditMode : Attribute { }

    public class HideInInspector : Attribute { }
}
