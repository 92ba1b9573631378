// Stand-in for the Unity engine (UnityEngine): Application, Time, Screen, SystemInfo, Debug, Random and
// LayerMask of an Android player (the phone the game is built for) whose frames the host runs (1/30 s each, 1280x720).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly List<string> levels = new List<string>();

        public static string persistentDataPath { get; internal set; }
        public static string dataPath { get; internal set; }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel => levels.IndexOf(loadedLevelName);
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }

        // The level is loaded at the end of this frame; the asynchronous load at the end of the next one.
        public static void LoadLevel(string name) => EngineLoop.loads.Add((name, null, Time.frameCount));

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            var operation = new AsyncOperation();
            EngineLoop.loads.Add((levelName, operation, Time.frameCount + 1));
            return operation;
        }

        // As in Unity, the frame is finished first; OnApplicationQuit follows at its end.
        public static void Quit() => EngineLoop.QuitRequested = true;
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
    }

    public static class Time
    {
        const float Step = 1f / 30f;
        static double now, real;

        public static float time => (float)now;
        public static float realtimeSinceStartup => (float)real;
        public static float deltaTime { get; private set; } = Step;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            now = real = 0;
            frameCount = 0;
            timeScale = 1f;
            deltaTime = Step;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance()
        {
            deltaTime = Step * timeScale;
            now += deltaTime;
            // Real time advances by exactly 1/30 s per frame instead of following the wall clock
            // as in Unity, so ShowFps reports 30.0 here.
            real += Step;
            frameCount++;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsShadows => false;
        public static string graphicsDeviceName => "none";
        public static bool supportsRenderTextures => true;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    // Seedable through Random.seed; the int Range leaves out its max.
    public static class Random
    {
        static int current = Environment.TickCount;
        static System.Random generator = new System.Random(current);

        public static int seed
        {
            get => current;
            set => generator = new System.Random(current = value);
        }

        public static float value => (float)generator.NextDouble();
        public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;
        /// <summary>
        /// NextDouble stays below 1, so this never returns max, and value never returns 1, whereas
        /// Unity's float Range and value can return their upper bound.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>
        /// Only built-in layer names 0 to 5 are known here, so any user layer name gives -1 and
        /// GetMask skips it; Unity also knows the project's own layers.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames) if (NameToLayer(layerName) >= 0) mask |= 1 << NameToLayer(layerName);
            return mask;
        }
    }
}
