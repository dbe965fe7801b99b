// Stand-in for the Unity engine, which can't be had here: only what the scripts and the example
// call. Engine runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        // A destroyed object equals null.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// Takes effect at once here, and only a woken script on a destroyed GameObject gets
        /// OnDestroy; Unity delays destruction to the end of the frame and also sends OnDestroy
        /// when a script component alone is destroyed.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is Component c)
                c.gameObject.components.Remove(c);
            else if (o is GameObject g)
            {
                g.transform.parent = null;
                foreach (var child in g.transform.children.ToList())
                    Destroy(child.gameObject);
                foreach (var x in g.components)
                {
                    if (x is MonoBehaviour m && m.awake)
                        Engine.Send(m, "OnDestroy");
                    x.destroyed = true;
                }
            }
            o.destroyed = true;
        }

        // Lists get their own copies, references into the original point at the clones. A prefab
        // is kept inactive to stay out of the scene; its clone is active and woken.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Collect(original, map);
            foreach (var o in map.Values)
                Remap(o, map);
            var clone = (GameObject)map[original];
            clone.transform.parent = parent;
            MonoBehaviour.all.AddRange(map.Values.OfType<MonoBehaviour>());
            // The clone is made active even when the original is not; Unity gives it the
            // original's active state.
            clone.SetActive(true);
            return clone;
        }

        static void Collect(GameObject g, Dictionary<object, object> map)
        {
            map[g] = g.MemberwiseClone();
            foreach (var c in g.components)
                map[c] = c.MemberwiseClone();
            foreach (var child in g.transform.children)
                Collect(child.gameObject, map);
        }

        static void Remap(object o, Dictionary<object, object> map)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(o);
                    // MemberwiseClone copies every field, private ones too, and arrays stay
                    // shared; Unity copies only serialized fields and gives arrays their own
                    // copies.
                    if (v is IList list && v.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list)
                            copy.Add(e != null && map.TryGetValue(e, out var n) ? n : e);
                        f.SetValue(o, copy);
                    }
                    else if (v != null && map.TryGetValue(v, out var n))
                        f.SetValue(o, n);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf = true;

        public GameObject(string name = "GameObject", params Type[] transformType)
        {
            this.name = name;
            // Only the first listed type is used, as the transform; Unity's constructor adds every
            // listed component.
            transform = (Transform)AddComponent(transformType.Length > 0 ? transformType[0] : typeof(Transform));
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                MonoBehaviour.all.Add(m);
                if (activeInHierarchy)
                    m.Wake();
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        /// <summary>
        /// Deactivating sends nothing, and activating only wakes scripts not yet awake; Unity also
        /// sends OnDisable and OnEnable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                WakeAll();
        }

        void WakeAll()
        {
            foreach (var m in components.OfType<MonoBehaviour>().Where(m => !m.awake).ToList())
                m.Wake();
            foreach (var child in transform.children.Where(t => t.gameObject.activeSelf).ToList())
                child.gameObject.WakeAll();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        public List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal bool awake, started;

        internal void Wake()
        {
            awake = true;
            Engine.Send(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float wakeAt;
        internal bool done;

        internal void Step()
        {
            // A coroutine ends only when it finishes or its owner is destroyed; Unity also stops
            // it when the owner's GameObject is deactivated.
            done = !owner || !routine.MoveNext();
            wakeAt = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // The frame loop on a simulated clock, and the loader's setting of serialized fields.
    public static class Engine
    {
        internal static List<Coroutine> routines = new List<Coroutine>();

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            var due = routines.ToList();
            foreach (var m in MonoBehaviour.all.ToList())
            {
                if (m && m.awake && m.enabled && m.gameObject.activeInHierarchy)
                {
                    if (!m.started)
                    {
                        m.started = true;
                        Send(m, "Start");
                    }
                    Send(m, "Update");
                }
            }
            foreach (var c in due.Where(c => !c.done && c.wakeAt <= Time.time))
                c.Step();
            routines.RemoveAll(c => c.done);
            MonoBehaviour.all.RemoveAll(m => !m);
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
                Frame();
        }

        public static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

        // Calls a message by name; an exception is printed, as the console does.
        internal static void Send(MonoBehaviour m, string message)
        {
            var method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.CreateDelegate<Action>(m)();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here; in Unity it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public static class Input
    {
        // Set by the engine's part: the example or a test.
        public static bool[] mouseButtons = new bool[3];
        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button) => mouseButtons[button];
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in a text file in the working folder and rewritten on every set; Unity keeps them
        /// in a platform store and writes them on Save or quit.
        /// </summary>
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => Prefs.TryGetValue(key, out var v) ? int.Parse(v) : 0;
        public static float GetFloat(string key) => Prefs.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(file);
        }

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

        // The engine's import of the assets under path.
        public static void Register(string path, params Object[] found) => assets[path] = found;

        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.TryGetValue(path, out var found) ? found.OfType<T>().ToArray() : new T[0];
    }

    public class ScriptableObject : Object
    {
        // Null lists are made empty, as the engine's serializer does.
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var o = new T();
            foreach (var f in typeof(T).GetFields().Where(f => typeof(IList).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null))
                f.SetValue(o, Activator.CreateInstance(f.FieldType));
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static implicit operator Vector3(Vector2 v) => new Vector3 { x = v.x, y = v.y };
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
    }
}
