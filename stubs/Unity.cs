// Stand-in for the Unity engine: not the engine, only the members the mod and the example host call.
// Drawing writes each GUI element to the console; the host sets the input for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        // Every object created so far, which FindObjectsOfTypeAll searches; a host or test may clear it.
        public static readonly List<Object> All = new List<Object>();
        public string name;
        public Object() { All.Add(this); }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, the clone gets fresh components of the same types rather than copies
            // of their field values, and the rotation is ignored.
            var copy = new GameObject(original.name + "(Clone)");
            foreach (var component in original.components) copy.Add(component.GetType());
            copy.transform.position = position;
            return copy;
        }

        /// <summary>
        /// Does nothing here; in Unity it keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; } = new Transform();
        public GameObject(string name) { this.name = name; }
        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        internal Component Add(System.Type type)
        {
            var component = (Component)System.Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class Camera : Component
    {
        /// <summary>
        /// Here the first Camera of any kind counts, while Unity's main is the enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.All.OfType<Camera>().FirstOrDefault();
    }

    public class Transform
    {
        public Vector3 position;
        /// <summary>
        /// This is fixed here, while in Unity forward follows the transform's rotation.
        /// </summary>
        public Vector3 forward = new Vector3(0, 0, 1);
    }

    public struct Vector2
    {
        public static Vector2 zero => new Vector2();
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Whole numbers print plainly, as in (1, 0.5, 3.5), while Unity's ToString gives each part
        /// fixed decimals.
        /// </summary>
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public enum KeyCode { None, F5 }
    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible;
        public static CursorLockMode lockState;
    }

    public static class Input
    {
        // Set by the host for one frame.
        public static KeyCode KeyDown;
        public static string inputString = "";
        public static bool GetKeyDown(KeyCode key) => key == KeyDown;
    }

    public static class Resources
    {
        public static Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppReferenceArray<T> FindObjectsOfTypeAll<T>() where T : Object
            => new Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppReferenceArray<T>(Object.All.OfType<T>().ToArray());
    }

    public static class GUI
    {
        // The button the host presses this frame: its text, or "text/label" for the label drawn just before it.
        public static string Pressed;
        private static string lastLabel;

        public static void Box(Rect position, string text) => System.Console.WriteLine($"Box: {text}");
        public static void Label(Rect position, string text) { lastLabel = text; System.Console.WriteLine($"Label: {text}"); }

        public static bool Button(Rect position, string text)
        {
            System.Console.WriteLine($"Button: {text}");
            if (Pressed != text && Pressed != text + "/" + lastLabel) return false;
            Pressed = null;
            return true;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            System.Console.WriteLine("ScrollView:");
            return scrollPosition;
        }

        public static void EndScrollView() => System.Console.WriteLine("EndScrollView");
    }
}
