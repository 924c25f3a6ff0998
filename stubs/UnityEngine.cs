// Stand-in for the Unity engine: only the members that the project, the example and the tests call.
// Engine plays the engine's frame loop: Awake at AddComponent, Start on the next frame, Update every
// frame, coroutines as in Unity, OnDestroy on quit. Game time moves a fixed step a frame, no sleeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    public static class Engine {
        const long stepMs = 100;
        static long timeMs;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Action> answers = new List<Action>();

        // Runs the action on the next frame, as an SDK's answer comes.
        internal static void later(Action action) { answers.Add(action); }

        public static void frame() {
            timeMs += stepMs;
            var toStart = starting.ToList(); starting.Clear();
            foreach (var c in toStart)
                if (call(c, "Start") is IEnumerator e) c.StartCoroutine(e);
            var due = answers.ToList(); answers.Clear();
            foreach (var a in due) a();
            foreach (var c in components().ToList()) call(c, "Update");
            foreach (var r in routines.ToList())
                if (r.wakeMs <= timeMs) step(r);
            routines.RemoveAll(r => r.stack.Count == 0);
        }

        public static void run(float seconds) {
            long end = timeMs + (long)(seconds * 1000);
            while (timeMs < end) frame();
        }

        public static void quit() {
            foreach (var c in components().ToList()) call(c, "OnDestroy");
            objects.Clear(); starting.Clear(); routines.Clear(); answers.Clear();
            timeMs = 0;
            MoPubManager.reset();
        }

        internal static IEnumerable<MonoBehaviour> components() {
            return objects.SelectMany(o => o.components);
        }

        internal static object call(object target, string method, params object[] args) {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(target, args);
        }

        internal static void added(MonoBehaviour component) {
            call(component, "Awake");
            starting.Add(component);
        }

        internal static Coroutine start(IEnumerator routine) {
            var r = new Coroutine();
            r.stack.Push(routine);
            step(r);
            if (r.stack.Count > 0) routines.Add(r);
            return r;
        }

        // Runs to the next yield: a nested IEnumerator runs to its end first, WaitForSeconds waits
        // in game time, anything else (null, a number, a WWW already downloaded) waits one frame.
        static void step(Coroutine r) {
            while (r.stack.Count > 0) {
                var top = r.stack.Peek();
                if (!top.MoveNext()) { r.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wakeMs = timeMs + (top.Current is WaitForSeconds w ? (long)(w.seconds * 1000) : 1);
                return;
            }
        }
    }

    public class Coroutine {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal long wakeMs;
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Object {
        /// <summary>
        /// Does nothing here; in Unity it keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object {
            return Engine.components().OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object {
        public string name;
        internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : MonoBehaviour {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            Engine.added(component);
            return component;
        }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        /// A method that no component has is passed over in silence here, whereas Unity by default
        /// logs an error when a message finds no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value) {
            foreach (var c in components.ToList()) Engine.call(c, methodName, value);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.start(routine); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1080 here; Unity gives the current width of the screen in pixels.
        /// </summary>
        public static int width => 1080;
    }

    public static class Application {
        /// <summary>
        /// Fixed here; Unity gives the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }

    public static class JsonUtility {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    // Kept in a file in the current folder, so that the next launch reads it back.
    public static class PlayerPrefs {
        const string file = "PlayerPrefs.json";

        static Dictionary<string, string> load() {
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static string GetString(string key) {
            return load().TryGetValue(key, out var value) ? value : "";
        }

        public static void SetString(string key, string value) {
            var prefs = load();
            prefs[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static void DeleteAll() { File.Delete(file); }
    }

    // Downloads at once; the coroutine that yields it goes on the next frame.
    public class WWW : IDisposable {
        static readonly HttpClient client = new HttpClient();
        HttpResponseMessage response;
        public string error;
        public string text;

        public WWW(string url) {
            try {
                response = client.GetAsync(url).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode) text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                else error = (int)response.StatusCode + " " + response.ReasonPhrase;
            } catch (HttpRequestException e) {
                error = e.Message;
            }
        }

        public void Dispose() { response?.Dispose(); }
    }

    public class AndroidJavaObject { }

    // Prints each call with its class, method and arguments.
    public class AndroidJavaClass : AndroidJavaObject {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        /// <summary>
        /// Only prints the call here; Unity calls the static Java method through JNI.
        /// </summary>
        public void CallStatic(string methodName, params object[] args) {
            Debug.Log($"{className}.{methodName}({string.Join(", ", args.Select(a => a ?? "null"))})");
        }

        /// <summary>
        /// Always gives default, so null for a reference type, here; Unity reads the static Java
        /// field.
        /// </summary>
        public T GetStatic<T>(string fieldName) {
            Debug.Log($"{className}.{fieldName}");
            return default;
        }
    }
}
