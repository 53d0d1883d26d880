// Stand-in for the Unity modules the game touches (sprites, camera, screen, input, 2D physics, audio,
// resources, debug log, application, scene manager): a plain replacement so the game's scripts run
// without the engine.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animation : Component { }

    // An axis-aligned box of `size` centred on the transform's position.
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point) => Engine.FindActive<Collider2D>().Where(c =>
        {
            var p = c.transform.position;
            return Math.Abs(point.x - p.x) <= c.size.x / 2 && Math.Abs(point.y - p.y) <= c.size.y / 2;
        }).ToArray();
    }

    // Orthographic, 100 pixels per unit, the screen centred on the camera.
    public class Camera : Component
    {
        public static Camera main => Engine.FindActive<Camera>().FirstOrDefault();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) * 100 + Screen.width / 2f, (position.y - c.y) * 100 + Screen.height / 2f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / 100 + c.x, (position.y - Screen.height / 2f) / 100 + c.y, position.z + c.z);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class Resources
    {
        // A json file under <app>/Resources becomes a TextAsset; otherwise an object registered by the host.
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return Engine.resources.TryGetValue(path, out var obj) ? obj : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            Engine.QuitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Carried out at the end of the current frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
