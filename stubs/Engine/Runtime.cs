// Stand-in for the rest of the engine (UnityEngine) that the game's scripts call: time, logging,
// the device (screen, touches, platform, movie, links), resources, scenes, audio, animators,
// renderers, particles and the inspector's attributes. What a person would see or hear is printed
// to standard output as one tagged line; the log goes to standard error.
using System;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Game time, in seconds.
        /// </summary>
        public static float time => (float)Host.time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static readonly RuntimePlatform native = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Set by the host; until then, the platform that this runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = native;

        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Screen
    {
        /// <summary>
        /// Set by the host when the device turns.
        /// </summary>
        public static ScreenOrientation orientation { get; set; }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host for a finger on the screen; it lasts one frame.
        /// </summary>
        public static int touchCount { get; set; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput = 2 }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => Console.WriteLine("[movie] " + path);
    }

    public static class Resources
    {
        /// <summary>
        /// The asset that the host registered under path, or null.
        /// </summary>
        public static Object Load(string path) => Host.Asset(path);
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// A silent clip of lengthSamples / frequency seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }

        /// <summary>
        /// True until the clip's length has passed in game time, unless it loops.
        /// </summary>
        public bool isPlaying => playing && (loop || Host.time - startedAt < clip.length - 1e-6);

        public void Play()
        {
            playing = clip != null;
            startedAt = Host.time;
            if (playing)
                Console.WriteLine("[audio] " + clip.name);
        }

        public void Stop() => playing = false;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// A one-second placeholder state, counted from when the animator was enabled.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = Time.time - enabledAt };
    }

    public class Renderer : Behaviour
    {
    }

    public class Collider : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("[particles] " + name);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Host.sceneToLoad = sceneName;

        public static void UnloadScene(string sceneName) => Host.Unload(sceneName);
    }
}
