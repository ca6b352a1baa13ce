// Stand-in for Unity's assets and platform services (UnityEngine): textures (PNG through the Stb packages),
// sprites, audio in simulated time, Canvas, Screen, ScreenCapture (the renderer is not rebuilt: a blank
// capture), Application (OpenURL prints; persistentDataPath moves with PERSISTENT_DATA_PATH), JsonUtility and
// WWW (a real GET; GAME_SERVER_URL sends it to the stand-in game server, keeping path and query).
using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                (width, height, pixels) = (image.Width, image.Height, image.Data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        float endTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public bool isPlaying => clip != null && (loop || Time.time < endTime);
        public void Play() => endTime = Time.time + (clip == null ? 0f : clip.length);
    }

    public class Canvas : Behaviour { }

    public static class Screen
    {
        public static int width => 360;
        public static int height => 640;
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EventApp")).FullName;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        internal static int inFlight;
        volatile bool done;

        public WWW(string url)
        {
            var server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (!string.IsNullOrEmpty(server))
                url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
            Interlocked.Increment(ref inFlight);
            http.GetAsync(url).ContinueWith(task =>
            {
                try
                {
                    text = task.Result.Content.ReadAsStringAsync().Result;
                    if (!task.Result.IsSuccessStatusCode)
                        error = (int)task.Result.StatusCode + " " + task.Result.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.GetBaseException().Message;
                }
                done = true;
                Interlocked.Decrement(ref inFlight);
            });
        }

        public bool isDone => done;
        public float progress => done ? 1f : 0f;
        public string error { get; private set; }
        public string text { get; private set; } = "";
        public void Dispose() { }
    }
}
