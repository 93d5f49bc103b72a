// Stand-in for the Unity engine, not Unity itself: objects, components, coroutines, time and the
// frame loop that a host runs. It holds only what src/ calls and what a host needs to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj)
        {
            // Only game objects can be destroyed here; a component fails the cast, where Unity
            // would remove just that component.
            Engine.Destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public readonly string name;
        public readonly Transform transform;
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        /// <summary>
        /// Awake waits for the next RunFrame here, while Unity calls it inside AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.Behaviours.Add(behaviour);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToArray())
                behaviour.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.Components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            Engine.Objects.Where(o => o.transform.IsUnder(transform)).SelectMany(o => o.Components.OfType<T>()).ToArray();
    }

    /// <summary>
    /// World position is the parent's position plus localPosition: no rotation or scale.
    /// </summary>
    public class Transform : Component
    {
        Transform Parent;
        public Vector3 localPosition;

        public Vector3 position
        {
            get => Parent == null ? localPosition : Parent.position + localPosition;
            set => localPosition = Parent == null ? value : value - Parent.position;
        }

        public void SetParent(Transform parent)
        {
            Vector3 World = position;
            Parent = parent;
            position = World;
        }

        internal bool IsUnder(Transform root) => this == root || (Parent != null && Parent.IsUnder(root));
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Never read here: disabled behaviours still get Update and OnGUI, which Unity skips.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // 0 waits for Awake, 1 for Start, 2 gets Update and OnGUI.
        internal int State;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine Started = new Coroutine { Routine = routine, Owner = this };
            Engine.Coroutines.Add(Started);
            Started.Step();
            return Started;
        }

        // Message methods are private in the scripts, so they are found by name.
        internal void Call(string methodName, object value = null) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, value == null ? null : new[] { value });
    }

    public sealed class Coroutine
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal float ResumeAt;
        internal int Frame;

        internal void Step()
        {
            Frame = Engine.FrameCount;
            if (!Routine.MoveNext())
                Engine.Coroutines.Remove(this);
            else
                ResumeAt = Routine.Current is WaitForSeconds Wait ? Time.timeSinceLevelLoad + Wait.Seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    /// <summary>
    /// The host's side of the stand-in: RunFrame plays one frame of the given length, as Unity's player loop would.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> Destroyed = new List<GameObject>();
        internal static int FrameCount;

        public static void RunFrame(float frameLength)
        {
            // smoothDeltaTime equals deltaTime here; Unity smooths it over recent frames.
            Time.deltaTime = Time.smoothDeltaTime = frameLength;
            Send("Awake", 0, 1);
            Send("Start", 1, 2);
            Send("Update", 2, 2);

            // Bodies move once a frame, after Update and with no contacts, where Unity steps
            // physics at a fixed rate before Update.
            foreach (Rigidbody2D Body in Objects.SelectMany(o => o.Components).OfType<Rigidbody2D>().Where(b => b.simulated).ToArray())
            {
                Body.velocity += new Vector2(0, -9.81f) * Body.gravityScale * frameLength;
                Body.transform.position += (Vector3)(Body.velocity * frameLength);
            }

            foreach (Coroutine Routine in Coroutines.ToArray())
                if (Routine.Frame < FrameCount && Time.timeSinceLevelLoad >= Routine.ResumeAt)
                    Routine.Step();

            GUI.drawn.Clear();
            Send("OnGUI", 2, 2);

            foreach (GameObject Gone in Destroyed)
                Remove(o => o.transform.IsUnder(Gone.transform));
            Destroyed.Clear();

            Input.EndFrame();
            Time.timeSinceLevelLoad += frameLength;
            FrameCount++;
            SceneManagement.SceneManager.EndFrame();
        }

        /// <summary>
        /// Removes every object and restarts the level's time, as loading a scene does.
        /// </summary>
        public static void Clear()
        {
            Remove(o => true);
            Time.timeSinceLevelLoad = 0;
        }

        static void Send(string methodName, int state, int next)
        {
            foreach (MonoBehaviour Behaviour in Behaviours.Where(b => b.State == state).ToArray())
            {
                Behaviour.State = next;
                Behaviour.Call(methodName);
            }
        }

        static void Remove(Predicate<GameObject> match)
        {
            Objects.RemoveAll(match);
            foreach (MonoBehaviour Behaviour in Behaviours.Where(b => b.State > 0 && !Objects.Contains(b.gameObject)).ToArray())
                Behaviour.Call("OnDestroy");
            Behaviours.RemoveAll(b => !Objects.Contains(b.gameObject));
            Coroutines.RemoveAll(c => !Behaviours.Contains(c.Owner));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class LayerMask
    {
        // 0 is Default and 1 to 7 are Unity's builtin layers, so new names take user layers from 8.
        static readonly List<string> Names = new List<string> { "Default", null, null, null, null, null, null, null };

        /// <summary>
        /// An unknown name is added as a new layer here; Unity returns -1 for it.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!Names.Contains(layerName))
                Names.Add(layerName);
            return Names.IndexOf(layerName);
        }

        public static string LayerToName(int layer) => Names[layer];
    }

    public static class Random
    {
        static readonly System.Random Generator = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)Generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The argument is ignored and nothing is added, where Unity adds the required component
        /// along with the script.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}
