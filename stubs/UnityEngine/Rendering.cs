// Stand-in for the Unity engine's rendering, audio, animation and particle components. There is no
// device: each holds the values the game sets. The camera's screen/world mapping is real
// (orthographic).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture { get; set; }
        public static Camera main => allCameras.FirstOrDefault(c => c.tag == "MainCamera") ?? allCameras.FirstOrDefault();
        public static Camera[] allCameras =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
        float unitsPerPixel => orthographicSize * 2f / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
        /// <summary>
        /// Nothing is drawn, unlike Unity, where Render draws the camera's view at once.
        /// </summary>
        public void Render() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        /// <summary>Blank clips last no time: only a looping source keeps playing.</summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = loop && clip != null;
        public void PlayOneShot(AudioClip c) { }
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        public string current { get; private set; }
        public void Play(string state) => current = state;
        public void Play(string state, int layer, float time) => current = state;
        /// <summary>
        /// The hash is kept as its digits rather than resolved to a state name as Unity does.
        /// </summary>
        public void Play(int hash) => current = hash.ToString();
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public bool isPlaying { get; private set; }
        public void Stop() => isPlaying = false;
        /// <summary>
        /// No states are ever enumerated, unlike Unity's Animation, which yields its
        /// AnimationStates.
        /// </summary>
        public IEnumerator GetEnumerator() { yield break; }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
        }
        public struct EmissionModule
        {
            internal ParticleSystem owner;
            public MinMaxCurve rate { get => owner.rate; set => owner.rate = value; }
        }
        internal MinMaxCurve rate;
        public EmissionModule emission => new EmissionModule { owner = this };
    }

    public class Renderer : Component
    {
        public string sortingLayerName;
    }
    public sealed class TrailRenderer : Renderer { }

    public class Texture : Object { public int width, height; }
    public enum TextureFormat { RGB24 }
    public sealed class Texture2D : Texture
    {
        public Texture2D(int w, int h, TextureFormat format, bool mipmap) { width = w; height = h; }
        /// <summary>
        /// No pixels are copied into the texture, unlike Unity, which reads from the active render
        /// target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int w, int h, int depth) { width = w; height = h; }
        public static RenderTexture active { get; set; }
    }
    public static class ImageConversion
    {
        /// <summary>No pixels exist here: the encoding is an empty image.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex) => Array.Empty<byte>();
    }
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string file) => Debug.Log("CaptureScreenshot " + file);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// A body sleeps exactly when its velocity is zero, with no threshold or delay as in Unity.
        /// </summary>
        public bool IsSleeping() => velocity == Vector3.zero;
    }

    public enum ConnectionTesterStatus
    {
        Error = -2, Undetermined = -1, PublicIPIsConnectable = 2,
        PublicIPPortBlocked = 3, LimitedNATPunchthroughPortRestricted = 5,
        LimitedNATPunchthroughSymmetric = 6, NATpunchthroughFullCone = 7, NATpunchthroughAddressRestrictedCone = 8
    }
    public class Network
    {
        /// <summary>No connection tester runs here: the answer is always "not determined yet".</summary>
        public static ConnectionTesterStatus TestConnection() => ConnectionTesterStatus.Undetermined;
    }

    /// <summary>
    /// Stand-in for the Android ad plugin reached through the Java bridge: it plays no video and answers
    /// as the plugin does, by sending GetReward to the AdsMgr object.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public FieldType GetStatic<FieldType>(string field) =>
            (FieldType)(object)new AndroidJavaObject(className + "." + field);
        public void Call(string method, params object[] args)
        {
            Debug.Log("Android call " + className + "." + method);
            if (method == "ShowAd")
                foreach (var ads in Engine.SceneObjects().Where(g => g.name == "AdsMgr").ToList())
                    ads.SendMessage("GetReward");
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
