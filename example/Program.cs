using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: builds the scenes, starts the game at the main menu and plays the commands typed
/// on standard input, one a line.
/// </summary>
public static class Program {

    public static void Main(string[] args) {

        start(args.Length > 0 ? args[0] : "prefs.json");
        for (string line; (line = Console.ReadLine()) != null; ) {
            if (Console.IsInputRedirected) {
                Console.WriteLine("> " + line);
            }
            run(line);
        }
        UnityHost.quit();
    }

    /// <summary>
    /// Starts with the PlayerPrefs kept in prefsFile and loads the main menu.
    /// </summary>
    public static void start(string prefsFile) {

        SceneBook.register();
        UnityHost.reset(prefsFile);
        Application.LoadLevel(Scenes.MainMenu.ToString());
        UnityHost.run(0.5f);
    }

    /// <summary>
    /// Plays one command, then half a second of frames, so clicks and loads finish.
    /// </summary>
    public static void run(string line) {

        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0]) {
            case "tap":
                tap(arg);
                break;
            case "swipe":
                swipe(arg == "left" ? -1 : 1);
                break;
            case "back":
                UnityHost.frame(KeyCode.Escape);
                break;
            case "wait":
                UnityHost.run(float.Parse(arg));
                return;
            case "show":
                Console.WriteLine(show(arg));
                return;
            case "":
                return;
            default:
                Console.WriteLine("Commands: tap NAME, swipe left|right, back, wait SECONDS, show NAME");
                return;
        }
        UnityHost.run(0.5f);
    }

    /// <summary>
    /// A finger down then up on the object's screen point. Off screen it does nothing.
    /// </summary>
    public static void tap(string name) {

        GameObject go = GameObject.Find(name);
        Vector3 p = go == null ? new Vector3(-1f, -1f, 0f) : Camera.main.WorldToScreenPoint(go.transform.position);
        if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) {
            Console.WriteLine(name + " is not on screen");
            return;
        }
        touch(TouchPhase.Began, p);
        touch(TouchPhase.Ended, p);
    }

    /// <summary>
    /// One finger dragged across the middle of the screen, to the left for direction -1.
    /// </summary>
    public static void swipe(int direction) {

        for (int i = -2; i <= 2; i++) {
            TouchPhase phase = i == -2 ? TouchPhase.Began : i == 2 ? TouchPhase.Ended : TouchPhase.Moved;
            touch(phase, new Vector2(Screen.width / 2f + direction * i * Screen.width / 5f, Screen.height / 2f));
        }
    }

    private static void touch(TouchPhase phase, Vector2 position) {

        UnityHost.frame(null, new Touch { position = position, phase = phase });
    }

    /// <summary>
    /// One line: position, active, renderer shown, text and audio playing, where the object has them,
    /// then its children's renderers (a level button's lock and stars).
    /// </summary>
    public static string show(string name) {

        GameObject go = UnityHost.sceneObjects.FirstOrDefault(o => o.name == name);
        if (go == null) {
            return name + ": not in the scene";
        }
        Vector3 p = go.transform.position;
        string line = name + ": position (" + p.x + ", " + p.y + "), " + (go.activeInHierarchy ? "active" : "inactive")
            + (go.renderer == null ? "" : ", renderer " + (go.renderer.enabled ? "shown" : "hidden"))
            + (go.guiText == null ? "" : ", text \"" + go.guiText.text + "\"")
            + (go.audio == null ? "" : ", audio " + (go.audio.isPlaying ? "playing" : "stopped"));
        for (int i = 0; i < go.transform.childCount; i++) {
            Renderer child = go.transform.GetChild(i).renderer;
            line += child == null ? "" : ", " + child.gameObject.name + " " + (child.enabled ? "shown" : "hidden");
        }
        return line;
    }
}
