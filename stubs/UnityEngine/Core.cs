// Stand-in for the Unity engine, not the engine: objects, components, transforms and coroutines,
// written from what the game's scripts call so that they run under .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null ? !b : b is null ? !a : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Host.Clone(original, parent, position, rotation);
        public static void Destroy(Object obj) => Host.Destroy(obj);
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
            => Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
    }

    public enum FindObjectsSortMode
    {
        None
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool active = true;
        public readonly Transform transform;
        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was)
                Host.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && Host.building == 0 && activeInHierarchy)
                Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null)
                return own;
            return transform.children.Where(c => c.gameObject.activeSelf)
                .Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledSent, started;
        internal readonly List<Coroutine> coroutines = new();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            coroutines.Add(c);
            c.Tick();
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => coroutines.Where(c => c.root == routine).ToList().ForEach(c => c.done = true);
        public void StopCoroutine(Coroutine routine) => routine.done = true;

        internal void StopAllCoroutines()
        {
            coroutines.ForEach(c => c.done = true);
            coroutines.Clear();
        }

        internal void TickCoroutines()
        {
            foreach (var c in coroutines.ToList())
                if (!c.done && c.Ready)
                    c.Tick();
            coroutines.RemoveAll(c => c.done);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new();
        private Transform parentTransform;

        // Local values stay as they are when the parent changes.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Unity instead keeps the world position, rotation and scale when the parent
                // changes; here the world values follow the new parent.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        /// <summary>
        /// Always the default, empty value in this stub, while Unity returns the transform's real
        /// local-to-world matrix.
        /// </summary>
        public Matrix4x4 localToWorldMatrix => default;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator root;
        internal bool done;
        private readonly Stack<IEnumerator> stack = new();
        private object wait;
        private int resumeFrame;

        internal Coroutine(IEnumerator routine)
        {
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready => Host.frame >= resumeFrame && wait switch
        {
            Coroutine c => c.done,
            CustomYieldInstruction y => !y.keepWaiting,
            _ => true
        };

        internal void Tick()
        {
            while (!done)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    done |= stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                // Time moves in whole 0.02 s frames here, unlike Unity's measured time. A wait is
                // rounded up to whole frames, at least one: 1 s resumes 50 frames later and 0.03 s
                // after 2. The 0.001 keeps exact multiples from gaining a frame.
                var frames = wait is WaitForSeconds w ? Math.Ceiling(w.seconds / Time.fixedDeltaTime - 0.001) : 1;
                resumeFrame = Host.frame + Math.Max(1, (int)frames);
                return;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s, with deltaTime equal to it every frame. In Unity, fixedDeltaTime can be
        /// set and deltaTime is the measured length of each frame.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => fixedDeltaTime;
        public static float time => Host.frame * fixedDeltaTime;
    }
}
