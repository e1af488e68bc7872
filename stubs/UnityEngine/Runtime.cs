// Stand-in for the Unity engine's Time, Random, Application and Debug (headless): time advances by the host's
// fixed step, one global seeded generator, logging through the host's sink.
using System;

namespace UnityEngine
{
    public static class Time
    {
        const float MaximumDeltaTime = 1f / 3f;
        static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get => scale;
            set => scale = Mathf.Clamp(value, 0f, 100f);
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = Math.Min(step, MaximumDeltaTime) * scale;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }

    // One global xorshift128 generator, seeded as Unity seeds it.
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random() => InitState(0);

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        }

        // In [0, 1], both ends included.
        public static float value => (Next() & 0x7FFFFF) / 8388607f;

        // max inclusive
        public static float Range(float min, float max) => min + (max - min) * value;

        // max exclusive; min when max <= min
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static string persistentDataPath => EngineLoop.PersistentDataPath;
        // Files shipped with the game: the StreamingAssets folder beside the program.
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static bool isFocused => true;
        // Headless on the desktop: the player of the machine's own system.
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        // No browser headless: the address goes to the log as "OpenURL: <url>".
        public static void OpenURL(string url) => EngineLoop.Log(LogType.Log, "OpenURL: " + url);

        public static void Quit() => EngineLoop.QuitRequested = true;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";

        public static void Log(object message) => EngineLoop.Log(LogType.Log, Text(message));
        public static void LogWarning(object message) => EngineLoop.Log(LogType.Warning, Text(message));
        public static void LogError(object message) => EngineLoop.Log(LogType.Error, Text(message));
        public static void LogException(Exception exception) => EngineLoop.Log(LogType.Exception, exception.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);

        // Nothing is drawn headless.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
