// Stand-in for the rest of UnityEngine that the scripts call: time, logging, resources, layers,
// point-collider physics, rigidbodies, cameras, audio that keeps time and prints what it plays,
// the animator's integers, and scene loading. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always returns the fixed frame step, Host.FrameTime (0.02 s), where Unity's deltaTime
        /// varies from frame to frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Only raises a flag that makes Host.Run stop stepping frames, where Unity shuts the
        /// player down.
        /// </summary>
        public static void Quit() => Host.QuitCalled = true;
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public static class Resources
    {
        /// <summary> An audio path that the host did not add gives a silent placeholder clip. </summary>
        public static T Load<T>(string path) where T : Object
        {
            // Unity returns null for a path with no asset. Here a missing audio path gets a 4 s
            // clip, which is stored, so later loads of that path return the same clip.
            if (!Host.resources.TryGetValue(path, out var asset) && typeof(T) == typeof(AudioClip))
                Host.resources[path] = asset = new AudioClip { name = path, length = 4f };
            return asset as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            Host.resources.Where(p => p.Key.StartsWith(path)).Select(p => p.Value).OfType<T>().ToArray();
    }

    /// <summary> Each new layer name gets the next user layer, from 8. </summary>
    public struct LayerMask
    {
        static readonly List<string> names = new List<string>();

        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
                names.Add(layerName);
            // Unity returns -1 for a name that is not set up as a layer. Here every unknown name
            // is accepted and numbered in the order it is first asked for.
            return names.IndexOf(layerName) + 8;
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public class Collider : Behaviour { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool detectCollisions = true;
        /// <summary>
        /// Sleep and WakeUp do nothing in this stub, unlike Unity, where they change the body's
        /// sleep state.
        /// </summary>
        public void Sleep() { }
        public void WakeUp() { }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    /// <summary> A collider counts as the point at its transform's position. </summary>
    public static class Physics
    {
        static IEnumerable<(Collider collider, Vector3 local)> Points(Vector3 center, Quaternion orientation, int layerMask) =>
            Host.Live<Collider>(true)
                .Where(c => c.enabled && (layerMask & 1 << c.go.layer) != 0 && c.GetComponent<Rigidbody>()?.detectCollisions != false)
                .Select(c => (c, Quaternion.Inverse(orientation) * (c.go.tf.position - center)));

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
            Points(center, orientation, layerMask)
                .Where(p => Mathf.Abs(p.local.x) <= halfExtents.x && Mathf.Abs(p.local.y) <= halfExtents.y && Mathf.Abs(p.local.z) <= halfExtents.z)
                .OrderBy(p => p.local.sqrMagnitude).Select(p => p.collider).ToArray();

        /// <summary> The nearest point inside the box swept along the direction up to the distance. </summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = Quaternion.Inverse(orientation) * direction.normalized;
            foreach (var (collider, p) in Points(center, orientation, layerMask))
            {
                float from = 0, to = maxDistance;
                foreach (var (pi, di, h) in new[] { (p.x, d.x, halfExtents.x), (p.y, d.y, halfExtents.y), (p.z, d.z, halfExtents.z) })
                {
                    if (Mathf.Abs(di) < 1e-6f)
                    {
                        if (Mathf.Abs(pi) > h)
                            to = -1;
                        continue;
                    }
                    float a = (pi - h) / di, b = (pi + h) / di;
                    from = Mathf.Max(from, Mathf.Min(a, b));
                    to = Mathf.Min(to, Mathf.Max(a, b));
                }
                if (from <= to && (hitInfo.collider == null || from < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = collider, distance = from };
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        /// <summary> The enabled camera tagged MainCamera. </summary>
        public static Camera main => Host.Live<Camera>(false).FirstOrDefault(c => c.enabled && c.go.tag == "MainCamera");
    }

    public class RenderTexture : Object { }
    public class Material : Object { }
    public class AnimationCurve { }
    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out var v) ? v : 0;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary> Keeps the clip's time while playing; the console is the speaker. </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
                return;
            isPlaying = true;
            Say("plays " + clip.name + (time > 0 ? " from " + time.ToString("0.00") + " s" : ""));
        }

        public void Pause()
        {
            if (!isPlaying)
                return;
            isPlaying = false;
            Say("pauses " + clip.name);
        }

        public void Stop()
        {
            time = 0;
            if (!isPlaying)
                return;
            isPlaying = false;
            Say("stops " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                Say("plays " + oneShot.name + " once");
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
                return;
            time += deltaTime;
            if (time < clip.length)
                return;
            if (loop)
                time %= clip.length;
            else
                Stop();
        }

        void Say(string what) => Console.WriteLine("[audio] " + name + " " + what);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary> Takes effect at the next frame. </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Host.Queue(sceneName, (int)mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Host.Queue(sceneName, 2);
            return new AsyncOperation();
        }

        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Empty here, so none of Unity's AsyncOperation members, such as isDone, progress or
    /// completed, can be read.
    /// </summary>
    public class AsyncOperation { }
}
