// Stand-in for the Unity engine's core (UnityEngine and UnityEngine.Events), which no registry serves:
// objects, GameObjects with their components and transforms, the value types the plug-in uses and the
// size of a loaded PNG. No rendering, layout or input; the host calls Update and advances the clock.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> live = new();
        internal bool destroyed;

        public Object() => live.Add(this);
        public virtual string name { get; set; }
        internal virtual bool Alive => !destroyed;

        // As in the engine, a null or destroyed object tests false.
        public static implicit operator bool(Object obj) => obj is not null && obj.Alive;

        public static void Destroy(Object obj)
        {
            // A destroyed GameObject leaves its parent at once; its children then test false with it.
            if (obj is GameObject gameObject) { gameObject.transform.SetParent(null); foreach (var component in gameObject.components) Message(component, "OnDestroy"); }
            obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { live.RemoveAll(obj => !obj); return live.OfType<T>().ToArray(); }

        // Calls a message method such as Awake by name, public or not, as the engine does.
        internal static void Message(Component component, string method) => component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();

        public GameObject(string name, params Type[] components)
        {
            this.name = name; transform = (Transform)Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components) if (!typeof(Transform).IsAssignableFrom(type)) Add(type);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal override bool Alive => !destroyed && (transform.parent is null || transform.parent.gameObject.Alive);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
        private Component Add(Type type) { var component = (Component)Activator.CreateInstance(type); component.gameObject = this; components.Add(component); Message(component, "Awake"); return component; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && gameObject.Alive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var parent = transform; parent is not null; parent = parent.parent) if ((includeInactive || parent.gameObject.activeInHierarchy) && parent.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class Behaviour : Component { public bool enabled { get; set; } = true; }
    public class MonoBehaviour : Behaviour { }
    public class ScriptableObject : Object { }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new();
        public Transform parent { get; private set; }
        public void SetParent(Transform parent, bool worldPositionStays = true) { this.parent?.children.Remove(this); this.parent = parent; parent?.children.Add(this); }
        public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);
        // Walks a copy, so that the caller may destroy the children on the way.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform { public Vector2 anchorMin, anchorMax, pivot, anchoredPosition, sizeDelta, offsetMin, offsetMax; }

    public record struct Vector2(float x, float y) { public static Vector2 zero => new(0, 0); public static Vector2 one => new(1, 1); }
    public record struct Color(float r, float g, float b, float a = 1) { public static Color white => new(1, 1, 1); public static Color clear => new(0, 0, 0, 0); }
    public record struct Rect(float x, float y, float width, float height);

    public enum TextureFormat { RGBA32 }
    public sealed class Texture2D : Object { public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; } public int width { get; internal set; } public int height { get; internal set; } }
    public sealed class Sprite : Object { public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new(); }
    public sealed class Material : Object { }

    public static class ImageConversion
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Takes the size from the PNG header, where width and height open the IHDR chunk; no pixels are decoded.
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (data.Length < 24 || !data.Take(8).SequenceEqual(Signature)) return false;
            tex.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)); tex.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)); return true;
        }
    }

    public static class Mathf { public static float Max(float a, float b) => Math.Max(a, b); public static float Min(float a, float b) => Math.Min(a, b); public static float Ceil(float f) => (float)Math.Ceiling(f); }
    // The host advances the clock after each frame.
    public static class Time { public static float unscaledTime { get; set; } }

    public enum RenderMode { ScreenSpaceOverlay }
    public sealed class Canvas : Behaviour { public RenderMode renderMode; public int sortingLayerID, sortingOrder, targetDisplay; }
    public sealed class CanvasGroup : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent { private UnityAction calls; public void AddListener(UnityAction call) => calls += call; public void Invoke() => calls?.Invoke(); }
}
