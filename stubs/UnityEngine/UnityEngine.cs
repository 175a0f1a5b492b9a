// A stand-in of the Unity engine for running the game's scripts here: only the members they call,
// and the few the host (examples/Player) needs to build scenes and run frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        internal N.Vector3 n => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => n.Length();

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
        public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
        public static Vector3 operator *(float d, Vector3 a) => From(a.n * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        N.Quaternion n => new N.Quaternion(x, y, z, w);
        static Quaternion From(N.Quaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };

        public static Quaternion identity => new Quaternion { w = 1 };

        // Degrees; turns about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => From(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));

        public static Quaternion LookRotation(Vector3 forward)
        {
            N.Vector3 f = N.Vector3.Normalize(forward.n);
            N.Vector3 r = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, f));
            N.Vector3 u = N.Vector3.Cross(f, r);
            return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => From(N.Quaternion.Lerp(a.n, b.n, t));
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.n * b.n);
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, q.n));
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed at 0.02 seconds per frame, unlike Unity, where it is the measured time of
        /// the last frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Application
    {
        /// <summary>
        /// This is a settable field filled in by the host, unlike Unity's read-only property.
        /// </summary>
        public static string persistentDataPath;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, unlike Unity, which sends the message to its log.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { E, W, A, S, D, Escape }

    public static class Input
    {
        // Set by the host each frame: the keys held, those pressed this frame, and the mouse movement.
        public static HashSet<KeyCode> keys = new(), down = new();
        public static float mouseX, mouseY;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Keys give -1, 0 or 1 at once, with none of the smoothing Unity applies. Any unknown axis
        /// name reads the mouse's y movement, where Unity throws.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0),
            "Vertical" => (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0),
            "Mouse X" => mouseX,
            _ => mouseY
        };
    }

    public class GameObject
    {
        public string name, tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        /// <summary>
        /// Only flips the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is called here, unlike Unity, which calls them as the component
            // is added.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the named method, private ones too, on each script of the object.
        public void SendMessage(string methodName, params object[] args)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Call(methodName, args);
            }
        }

        public static GameObject Find(string name) => SceneManager.objects.Find(g => g.activeSelf && g.name == name);
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string methodName, object[] args) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Animator : Behaviour
    {
        public string state;
        Dictionary<string, bool> bools = new();

        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Camera : Behaviour
    {
        public static Camera main => SceneManager.objects.Find(g => g.activeSelf && g.CompareTag("MainCamera"))?.GetComponent<Camera>();
    }

    // Stand-in geometry: a box of this size centred on the object's position.
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    // Stand-in ground: the plane y = 0, which the controller can't pass below.
    public class CharacterController : Collider
    {
        public bool isGrounded;

        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position + motion;
            isGrounded = position.y <= 0;
            position.y = Mathf.Max(position.y, 0);
            transform.position = position;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            N.Vector3 d = N.Vector3.Normalize(direction.n);
            float nearest = float.PositiveInfinity;
            foreach (GameObject g in SceneManager.objects)
            {
                Collider collider = g.GetComponent<Collider>();
                if (collider == null || !g.activeSelf || (layerMask & 1 << g.layer) == 0)
                {
                    continue;
                }
                // Boxes stay aligned with the axes whatever the object's rotation, unlike Unity,
                // where a collider turns with its object.
                N.Vector3 t1 = ((g.transform.position - 0.5f * collider.size).n - origin.n) / d;
                N.Vector3 t2 = ((g.transform.position + 0.5f * collider.size).n - origin.n) / d;
                N.Vector3 near = N.Vector3.Min(t1, t2), far = N.Vector3.Max(t1, t2);
                float enter = Math.Max(near.X, Math.Max(near.Y, near.Z));
                if (enter >= 0 && enter <= Math.Min(far.X, Math.Min(far.Y, far.Z)) && enter <= maxDistance && enter < nearest)
                {
                    nearest = enter;
                }
            }
            hitInfo = new RaycastHit { point = Vector3.From(origin.n + d * nearest) };
            return nearest <= maxDistance;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// A plain field with no range, unlike Unity's Slider, which clamps value between its
        /// minimum and maximum.
        /// </summary>
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Stand-in only: the host registers the scenes' builders and runs the frames.
        public static Dictionary<string, Action> builders = new();
        public static List<GameObject> objects = new();
        public static string loaded;
        static string next;

        // As in Unity, the scene loads at the end of the frame.
        public static void LoadScene(string sceneName) => next = sceneName;

        // Runs a frame: Start on the scripts not started yet, then Update, then LateUpdate; true when
        // it loaded a scene at its end.
        public static bool RunFrame()
        {
            MonoBehaviour[] behaviours = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (string message in new[] { "Start", "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour behaviour in behaviours)
                {
                    if (behaviour.gameObject.activeSelf && behaviour.enabled && behaviour.started == (message != "Start"))
                    {
                        behaviour.started = true;
                        behaviour.Call(message, null);
                    }
                }
            }
            string sceneName = next;
            next = null;
            if (sceneName == null || !builders.ContainsKey(sceneName))
            {
                if (sceneName != null)
                {
                    Console.WriteLine("Scene '" + sceneName + "' couldn't be loaded: it has no builder");
                }
                return false;
            }
            // Old objects are dropped with no OnDestroy messages, which Unity sends when it
            // unloads a scene.
            objects.Clear();
            loaded = sceneName;
            builders[sceneName]();
            return true;
        }
    }
}
