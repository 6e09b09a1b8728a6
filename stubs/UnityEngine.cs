// Stand-in for the Unity engine, so the game's scripts run without it: a plain frame loop with
// Start, Update, coroutines, invokes and animation events, scene loads, prefabs, touches, keys and
// a PlayerPrefs file. Nothing is rendered and no physics runs. UnityHost is the host's handle.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

/// <summary>
/// The host's handle on the engine: scene builders, prefabs, input and the frames.
/// </summary>
public static class UnityHost {

    public const float step = 1f / 60f;

    public static string scene { get; private set; }

    internal static double time;
    internal static int frameCount;
    internal static List<GameObject> objects = new List<GameObject>();
    internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    internal static Touch[] touches = new Touch[0];
    internal static KeyCode? keyDown;
    internal static string pendingLoad;
    /// <summary>
    /// The seed is 0, so Random.Range gives the same numbers on every run, unlike Unity, which
    /// seeds randomly at startup.
    /// </summary>
    internal static System.Random random = new System.Random(0);

    private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    private static List<Routine> routines = new List<Routine>();
    private static List<GameObject> destroyed = new List<GameObject>();

    private class Routine {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public Action action;
        public float repeat;
        public int frame;
        public double at;
        public bool endOfFrame;
    }

    public static IEnumerable<GameObject> sceneObjects => objects.ToList();

    public static void addScene(string name, Action build) {
        scenes[name] = build;
    }

    /// <summary>
    /// Takes a built object out of the scene and keeps it for Resources.Load under path.
    /// </summary>
    public static void addPrefab(string path, GameObject prefab) {
        objects.RemoveAll(o => o.transform.isUnder(prefab.transform));
        prefabs[path] = prefab;
    }

    /// <summary>
    /// Quits what runs and starts afresh, with the PlayerPrefs kept in prefsFile.
    /// </summary>
    public static void reset(string prefsFile) {
        quit();
        objects.Clear();
        routines.Clear();
        destroyed.Clear();
        time = 0;
        frameCount = 0;
        pendingLoad = null;
        scene = null;
        random = new System.Random(0);
        PlayerPrefs.open(prefsFile);
        FB.reset();
        AdMobPlugin.bannerShown = false;
    }

    public static void quit() {
        foreach (GameObject o in objects.ToList()) {
            o.SendMessage("OnApplicationQuit");
        }
    }

    /// <summary>
    /// Runs one frame with the key and the fingers that are down in it.
    /// </summary>
    public static void frame(KeyCode? key = null, params Touch[] fingers) {
        time += step;
        frameCount++;
        keyDown = key;
        touches = fingers;

        List<Component> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
        // Start is sent here even to disabled scripts, unlike Unity, which waits until a script is
        // enabled.
        foreach (Component c in live.Where(c => !c.started)) {
            c.started = true;
            if (c is MonoBehaviour m) {
                m.send("Start");
            }
            else if (c is Animation a && a.playAutomatically) {
                a.Play();
            }
        }
        foreach (MonoBehaviour m in live.OfType<MonoBehaviour>().Where(m => m.enabled)) {
            m.send("Update");
        }
        runDue(false);
        foreach (Animation a in live.OfType<Animation>().Where(a => a.isPlaying)) {
            a.advance();
        }
        runDue(true);

        foreach (GameObject o in destroyed) {
            remove(o);
        }
        destroyed.Clear();
        if (pendingLoad != null) {
            load();
        }
        keyDown = null;
        touches = new Touch[0];
    }

    public static void run(float seconds) {
        for (double end = time + seconds - 1e-6; time < end; ) {
            frame();
        }
    }

    internal static void destroy(GameObject o) {
        destroyed.Add(o);
    }

    internal static void schedule(MonoBehaviour owner, IEnumerator steps) {
        if (!steps.MoveNext()) {
            return;
        }
        Routine r = new Routine { owner = owner, steps = steps, frame = frameCount + 1 };
        if (steps.Current is WaitForSeconds wait) {
            r.at = time + wait.seconds;
        }
        else if (steps.Current is WaitForEndOfFrame) {
            r.frame = frameCount;
            r.endOfFrame = true;
        }
        routines.Add(r);
    }

    internal static void invoke(MonoBehaviour owner, Action action, float delay, float repeat) {
        routines.Add(new Routine { owner = owner, action = action, at = time + delay, repeat = repeat, frame = frameCount });
    }

    /// <summary>
    /// Runs action on the next frame, as an answer from the network comes.
    /// </summary>
    internal static void later(Action action) {
        routines.Add(new Routine { action = action, frame = frameCount + 1 });
    }

    private static void runDue(bool endOfFrame) {
        foreach (Routine r in routines.ToList()) {
            if (r.owner != null && !r.owner.gameObject.alive) {
                routines.Remove(r);
            }
            else if (r.endOfFrame == endOfFrame && frameCount >= r.frame && time + 1e-6 >= r.at) {
                if (r.steps != null || r.repeat <= 0) {
                    routines.Remove(r);
                }
                if (r.steps != null) {
                    schedule(r.owner, r.steps);
                }
                else {
                    r.at += r.repeat;
                    r.action();
                }
            }
        }
    }

    private static void remove(GameObject o) {
        foreach (GameObject gone in objects.Where(x => x.transform.isUnder(o.transform)).ToList()) {
            gone.alive = false;
            objects.Remove(gone);
        }
    }

    private static void load() {
        scene = pendingLoad;
        pendingLoad = null;
        foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) {
            remove(o);
        }
        Console.WriteLine("Scene: " + scene);
        if (scenes.TryGetValue(scene, out Action build)) {
            build();
        }
    }
}

public class Object {

    public string name;

    /// <summary>
    /// Removes a game object at the end of the frame; a texture holds no native memory here.
    /// </summary>
    public static void Destroy(Object obj) {
        // A component passed here is left in place, unlike Unity, which removes it from its
        // object.
        if (obj is GameObject go) {
            UnityHost.destroy(go);
        }
    }

    public static void DontDestroyOnLoad(Object target) {
        ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
    }

    /// <summary>
    /// Copies the object, its children and their components with their field values into the scene.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
        GameObject copy = ((GameObject)original).copy(null);
        copy.name = original.name + "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        foreach (GameObject o in UnityHost.objects.Where(o => o.transform.isUnder(copy.transform)).ToList()) {
            o.SendMessage("Awake");
        }
        return copy;
    }
}

public class GameObject : Object {

    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    internal List<Component> components = new List<Component>();
    internal bool alive = true;
    internal bool keep;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        UnityHost.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public Renderer renderer => GetComponent<Renderer>();
    public AudioSource audio => GetComponent<AudioSource>();
    public GUIText guiText => GetComponent<GUIText>();
    public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
    public Animation animation => GetComponent<Animation>();

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType) {
        Component c = (Component)Activator.CreateInstance(componentType);
        c.gameObject = this;
        components.Add(c);
        (c as MonoBehaviour)?.send("Awake");
        return c;
    }

    public void SetActive(bool value) {
        activeSelf = value;
    }

    /// <summary>
    /// Calls the method of that name on every script of this object that has one.
    /// </summary>
    public void SendMessage(string methodName) {
        // A script without the method is passed over silently, unlike Unity's SendMessage, which
        // by default logs an error when no script receives it.
        foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList()) {
            m.send(methodName);
        }
    }

    public static GameObject Find(string name) => UnityHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public static GameObject[] FindGameObjectsWithTag(string tag) => UnityHost.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

    internal GameObject copy(Transform parent) {
        GameObject o = new GameObject(name) { tag = tag, activeSelf = activeSelf };
        o.transform.parent = parent;
        o.transform.localPosition = transform.localPosition;
        o.transform.localScale = transform.localScale;
        o.transform.rotation = transform.rotation;
        foreach (Component c in components.Where(c => c != transform)) {
            Component clone = c.copy();
            clone.gameObject = o;
            o.components.Add(clone);
        }
        foreach (Transform child in transform.children) {
            child.gameObject.copy(o.transform);
        }
        return o;
    }
}

public class Component : Object {

    public GameObject gameObject { get; internal set; }
    internal bool started;

    public Transform transform => gameObject.transform;
    public Renderer renderer => gameObject.renderer;
    public AudioSource audio => gameObject.audio;
    public Collider2D collider2D => gameObject.GetComponent<Collider2D>();
    public ParticleSystem particleSystem => gameObject.GetComponent<ParticleSystem>();

    internal Component copy() {
        // Every field is copied as it is, private ones included, and reference fields share their
        // object with the original. Unity's Instantiate copies only serialized fields.
        Component c = (Component)MemberwiseClone();
        c.started = false;
        return c;
    }
}

public class Transform : Component {

    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);
    public Quaternion rotation = Quaternion.identity;

    internal List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    /// <summary>
    /// Setting the parent keeps the world position, as Unity does.
    /// </summary>
    public Transform parent {
        get => parentTransform;
        set {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = world;
        }
    }

    public Vector3 position {
        // The world position adds the parents' local positions only, ignoring their rotation and
        // scale, unlike Unity.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    internal bool isUnder(Transform t) => this == t || (parent != null && parent.isUnder(t));
}

public class Behaviour : Component {

    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {

    public void StartCoroutine(IEnumerator routine) {
        UnityHost.schedule(this, routine);
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate) {
        UnityHost.invoke(this, () => send(methodName), time, repeatRate);
    }

    internal void send(string message) {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;
        GetType().GetMethod(message, flags, null, Type.EmptyTypes, null)?.Invoke(this, null);
    }
}

public class Renderer : Component {

    public bool enabled = true;
    public int sortingOrder;
    public string sortingLayerName = "Default";
}

public class AudioSource : Component {

    public bool isPlaying { get; private set; }

    /// <summary>
    /// With no clip to run out, isPlaying stays true until Stop, unlike Unity, where it turns false
    /// when a non-looping clip ends.
    /// </summary>
    public void Play() {
        isPlaying = true;
    }

    public void Stop() {
        isPlaying = false;
    }
}

public class GUIText : Component {

    public string text = "";
}

/// <summary>
/// A box, 1 x 1 unless size is set, around its object's position.
/// </summary>
public class Collider2D : Component {

    public Vector2 size = new Vector2(1f, 1f);

    internal bool holds(Vector2 p) {
        Vector3 c = transform.position;
        return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2;
    }
}

/// <summary>
/// Nothing moves a body here, so it comes to rest and sleeps after Unity's default 0.5 s at rest.
/// </summary>
public class Rigidbody2D : Component {

    private double awakeSince = UnityHost.time;

    public void WakeUp() {
        awakeSince = UnityHost.time;
    }

    public bool IsSleeping() => UnityHost.time - awakeSince >= 0.5 - 1e-6;
}

public class ParticleSystem : Component {
}

/// <summary>
/// Plays its events, each a time and a function name sent to its object's scripts when due.
/// </summary>
public class Animation : Component {

    public (float time, string function)[] events = new (float, string)[0];
    public float length;
    public bool playAutomatically = true;
    public bool isPlaying { get; private set; }

    private double startTime;
    private int next;

    public void Play() {
        isPlaying = true;
        startTime = UnityHost.time;
        next = 0;
    }

    internal void advance() {
        double played = UnityHost.time - startTime + 1e-6;
        while (isPlaying && next < events.Length && played >= events[next].time) {
            gameObject.SendMessage(events[next++].function);
        }
        isPlaying = isPlaying && (next < events.Length || played < length);
    }
}

/// <summary>
/// An orthographic camera: the screen's centre is at the camera, and orthographicSize is half the
/// screen's height in world units.
/// </summary>
public class Camera : Component {

    /// <summary>
    /// The default half-height is 6.4 units, where a new Unity camera has 5.
    /// </summary>
    public float orthographicSize = 6.4f;

    /// <summary>
    /// Here the first active object with a camera is main, unlike Unity, which takes an enabled
    /// camera tagged MainCamera.
    /// </summary>
    public static Camera main => UnityHost.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

    private float pixelsPerUnit => Screen.height / (2 * orthographicSize);

    public Vector3 ScreenToWorldPoint(Vector3 p) {
        Vector3 c = transform.position;
        return new Vector3(c.x + (p.x - Screen.width / 2f) / pixelsPerUnit, c.y + (p.y - Screen.height / 2f) / pixelsPerUnit, 0f);
    }

    public Vector3 WorldToScreenPoint(Vector3 p) {
        Vector3 c = transform.position;
        return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.y - c.y) * pixelsPerUnit + Screen.height / 2f, 0f);
    }
}

public static class Screen {

    /// <summary>
    /// The screen is fixed at 360 x 640 pixels, unlike Unity, where these values follow the real
    /// display.
    /// </summary>
    public static int width = 360;
    public static int height = 640;
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public enum KeyCode { Escape }

public struct Touch {

    public int fingerId;
    public Vector2 position;
    public TouchPhase phase;
}

public static class Input {

    public static Touch[] touches => UnityHost.touches;

    public static int touchCount => UnityHost.touches.Length;

    public static Touch GetTouch(int index) => UnityHost.touches[index];

    public static bool GetKeyDown(KeyCode key) => UnityHost.keyDown == key;
}

public static class Physics2D {

    /// <summary>
    /// The first collider of an active scene object that holds the point, else null.
    /// </summary>
    public static Collider2D OverlapPoint(Vector2 point) {
        return UnityHost.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider2D>()).FirstOrDefault(c => c != null && c.holds(point));
    }
}

public static class Resources {

    public static Object Load(string path) => UnityHost.prefabs.GetValueOrDefault(path);
}

public static class Random {

    public static int Range(int min, int max) => UnityHost.random.Next(min, max);
}

public static class Mathf {

    public static float Abs(float f) => Math.Abs(f);
}

public static class Time {

    /// <summary>
    /// Always one 60th of a second, the host's step, unlike Unity, which measures each frame.
    /// </summary>
    public static float deltaTime => UnityHost.step;
}

public static class Application {

    public static void LoadLevel(string name) {
        UnityHost.pendingLoad = name;
    }
}

public static class Debug {

    public static void Log(object message) {
        Console.WriteLine(message);
    }
}

/// <summary>
/// Keeps its keys in a JSON file, written on every change.
/// </summary>
public static class PlayerPrefs {

    private static string file;
    private static Dictionary<string, string> values = new Dictionary<string, string>();

    internal static void open(string path) {
        file = path;
        values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
    }

    public static string GetString(string key) => values.GetValueOrDefault(key, "");

    public static void SetString(string key, string value) {
        values[key] = value;
        File.WriteAllText(file, JsonSerializer.Serialize(values));
    }
}

public enum TextureFormat { RGB24 }

public struct Rect {

    public float x, y, width, height;

    public Rect(float x, float y, float width, float height) {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
}

/// <summary>
/// An RGB image. Nothing is rendered here, so the screen that ReadPixels reads is black.
/// </summary>
public class Texture2D : Object {

    private int width, height;
    private byte[] pixels;

    public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
        this.width = width;
        this.height = height;
        pixels = new byte[width * height * 3];
    }

    public void ReadPixels(Rect source, int destX, int destY) {
    }

    public void Apply() {
    }

    public byte[] EncodeToPNG() {
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        byte[] header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;
        header[9] = 2;
        writeChunk(png, "IHDR", header);
        MemoryStream data = new MemoryStream();
        using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true)) {
            for (int y = 0; y < height; y++) {
                z.WriteByte(0);
                z.Write(pixels, y * width * 3, width * 3);
            }
        }
        writeChunk(png, "IDAT", data.ToArray());
        writeChunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    private static void writeChunk(Stream png, string type, byte[] data) {
        byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        byte[] word = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
        png.Write(word);
        png.Write(body);
        uint crc = 0xFFFFFFFF;
        foreach (byte b in body) {
            crc ^= b;
            for (int k = 0; k < 8; k++) {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
        }
        BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
        png.Write(word);
    }
}

public class WWWForm {

    internal Dictionary<string, object> fields = new Dictionary<string, object>();

    public void AddField(string fieldName, string value) {
        fields[fieldName] = value;
    }

    public void AddBinaryData(string fieldName, byte[] contents, string fileName) {
        fields[fieldName] = contents;
    }
}

public class WaitForSeconds {

    internal float seconds;

    public WaitForSeconds(float seconds) {
        this.seconds = seconds;
    }
}

public class WaitForEndOfFrame {
}

public struct Vector2 {

    public float x, y;

    public Vector2(float x, float y) {
        this.x = x;
        this.y = y;
    }

    public float magnitude => (float)Math.Sqrt(x * x + y * y);

    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3 {

    public float x, y, z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion {

    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    /// <summary>
    /// Rotates z degrees around z, then x around x, then y around y.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) {
        double r = Math.PI / 360;
        double cx = Math.Cos(x * r), sx = Math.Sin(x * r);
        double cy = Math.Cos(y * r), sy = Math.Sin(y * r);
        double cz = Math.Cos(z * r), sz = Math.Sin(z * r);
        return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz),
            (float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
    }
}

}
