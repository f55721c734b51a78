// Stand-in for the Unity engine's services: time, log, saved preferences, input, screen, images, sound, animation and GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "arena-shooter");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
        }

        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void Save() { }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out var v) ? v : 0; }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = "screenshot " + texture.width + "x" + texture.height };
        }
    }

    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    /// <summary>Pixels are RGBA bytes; PNG is written and read for real.</summary>
    public class Texture2D : Object
    {
        byte[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>The stand-in screen is blank: an opaque grey image of the screen's size.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = (byte)(i % 4 == 3 ? 255 : 128);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                pixels = image.Data;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("[sound] " + (clip == null ? "none" : clip.name)); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public string CurrentState { get; private set; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void Play(string stateName) { CurrentState = stateName; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static string LastLabel { get; internal set; }
        public static void Label(Rect position, string text, GUIStyle style) { LastLabel = text; }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point less the rect's pivot position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
