/*
 * Registers a builder with the host for each scene the game loads by name, then builds the two
 * prefabs once and takes them back out of the scene. Each builder makes plain objects through add,
 * which parents, places and fills them with components. menu gives the four menu screens their
 * wallpaper, camera and manager script. The object names given here are the ones the game's
 * scripts look up with Find or FindChild, so renaming one here breaks that lookup.
 */
using System;
using UnityEngine;

/// <summary>
/// The scenes and prefabs that Unity's editor holds for the game, with the objects that its scripts
/// look up by name.
/// </summary>
public static class SceneBook {

    public static void register() {

        // Scene keys come from the enum's names, so
        // Application.LoadLevel(Scenes.Options.ToString()) reaches options. Info has no builder of
        // its own, only the shared menu objects with its manager.
        UnityHost.addScene(Scenes.MainMenu.ToString(), mainMenu);
        UnityHost.addScene(Scenes.Options.ToString(), options);
        UnityHost.addScene(Scenes.Info.ToString(), () => menu(typeof(InfoManager)));
        UnityHost.addScene(Scenes.SelectLevel.ToString(), selectLevel);

        // Each builder captures its own copy, levelIndex. A lambda capturing i would share the
        // loop's single variable, so all 32 builders would build level 33.
        for (int i = 1; i <= 32; i++) {
            int levelIndex = i;
            UnityHost.addScene("level" + levelIndex, () => level(levelIndex));
        }

        // The crates are empty objects, and registering them as prefabs takes them straight back
        // out of the scene.
        foreach (string crate in new[] { "pfWoodCrateSmall", "pfNukeCrate", "pfWoodCrateMedium", "pfWoodLarge" }) {
            UnityHost.addPrefab(crate, new GameObject(crate));
        }
        // Both prefabs are built in the current scene. addPrefab removes each root with all its
        // descendants, so nothing of them shows until it is instantiated.
        UnityHost.addPrefab("pfLevelComplete", levelComplete());
        UnityHost.addPrefab("Effects/pfBonusPoints", add("pfBonusPoints", 0f, 0f, null, typeof(Renderer), typeof(ParticleSystem), typeof(ParticleSortLayerScript)));
    }

    /// <summary>
    /// An object at (x, y) from its parent, with these components.
    /// </summary>
    public static GameObject add(string name, float x, float y, GameObject parent, params Type[] components) {

        GameObject go = new GameObject(name);
        // A null parent makes a root object. The parent is set before localPosition, so x and y
        // are relative to that parent.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, 0f);
        foreach (Type type in components) {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// The wallpaper with its music, a camera and the screen's manager script.
    /// </summary>
    private static GameObject menu(Type manager) {

        // The wallpaper is returned so callers can add to it. SelectLevelManager finds it by name
        // to play or stop its music.
        GameObject wallpaper = add("menu-wallpaper", 0f, 0f, null, typeof(AudioSource));
        add("camera", 0f, 0f, null, typeof(Camera));
        add("manager", 0f, 0f, null, manager);
        return wallpaper;
    }

    private static void mainMenu() {

        menu(typeof(MainMenuManager)).AddComponent<GuiRatioFixer>();
        add("play", 0f, 1f, null, typeof(MainMenu), typeof(Collider2D), typeof(AudioSource));
        add("options", 0f, -0.5f, null, typeof(MainMenu), typeof(Collider2D), typeof(AudioSource));
        add("info", 0f, -2f, null, typeof(MainMenu), typeof(Collider2D), typeof(AudioSource));
        // With the camera at the origin and 50 pixels to a unit on the 640-pixel screen, y 5000
        // maps to about 250320 pixels, far above the top, so tap reports this button as not on
        // screen.
        add("share-facebook", 0f, 5000f, null, typeof(MainMenu), typeof(Collider2D), typeof(AudioSource));
        add("crates", 0f, 10f, null, typeof(RandomCrates));
    }

    private static void options() {

        menu(typeof(OptionsManager));
        string[] names = { "check-music", "check-sound", "check-vibration", "login-fb", "logout-fb" };
        for (int i = 0; i < names.Length; i++) {
            // The five options stack downward one unit apart, from y 2 to y -2.
            add(names[i], 0f, 2f - i, null, typeof(Options), typeof(Collider2D), typeof(Renderer));
        }
    }

    /// <summary>
    /// Twelve level buttons a world, four by three, and the worlds 7 units apart in completeLevels.
    /// </summary>
    private static void selectLevel() {

        menu(typeof(SelectLevelManager));
        add("bestScore", 0f, 5f, null, typeof(GUIText));
        GameObject completeLevels = add("completeLevels", 0f, -1f, null, typeof(SelectLevelGroup));
        string[] worlds = { "urban", "frozen", "nukeTown" };
        for (int w = 0; w < worlds.Length; w++) {

            // Each world gets one named tween on completeLevels, which SelectWorld and
            // SelectLevelGroup play by name. The target x values 0, -7 and -14 are the ones
            // SelectLevelGroup compares the group's x against.
            iTweenEvent tween = completeLevels.AddComponent<iTweenEvent>();
            tween.tweenName = worlds[w];
            tween.position = new Vector3(0f - 7f * w, -1f, 0f);
            tween.time = 0.5f;

            // The world buttons sit at x -2, 0 and 2.
            GameObject world = add("world-" + worlds[w], 2f * w - 2f, -5f, null, typeof(Collider2D));
            world.AddComponent<SelectWorld>().index = w;
            // Urban gets no lock, and SelectWorld looks for pfLock only when its index is not 0.
            if (w > 0) {
                add("pfLock", 0f, 0f, world, typeof(Renderer));
            }
        }
        for (int i = 0; i < 32; i++) {

            // x is 7 units per world plus four columns 1.5 apart from -2.25; y is three rows 1.5
            // apart from 2.5, both relative to completeLevels. Level 14 (i 13) is world 1, column
            // 1, row 0, so x 6.25 and y 2.5. Levels 25 to 32 fill only two rows of the third
            // world.
            GameObject button = add("level" + (i + 1), 7f * (i / 12) - 2.25f + 1.5f * (i % 4), 2.5f - 1.5f * (i % 12 / 4), completeLevels, typeof(Collider2D));
            button.AddComponent<SelectLevel>().levelIndex = i + 1;
            // SelectLevel finds these children by name in Start and shows or hides their
            // renderers.
            foreach (string child in new[] { "pfLock", "oneStar", "twoStars", "threeStars" }) {
                add(child, 0f, 0f, button, typeof(Renderer));
            }
        }
    }

    private static void level(int levelIndex) {

        // Awake runs inside AddComponent, before levelIndex is set. Start runs on a later frame
        // and sees the number.
        add("background", 0f, 0f, null, typeof(AudioSource)).AddComponent<Level>().levelIndex = levelIndex;
        add("score", -3f, 6f, null, typeof(GUIText));
        add("level", 3f, 6f, null, typeof(GUIText));
        add("mainCamera", 0f, 0f, null, typeof(Camera));
        add("nukeCrate", 0f, 2f, null, typeof(Rigidbody2D)).tag = "NukeCrates";
    }

    private static GameObject levelComplete() {

        GameObject root = add("pfLevelComplete", 0f, 0f, null, typeof(Renderer), typeof(LevelCompleteManager));

        // pow-md does not play by itself; its half-second animation waits for a Play call.
        Animation pow = add("pow-md", 0f, 3f, root, typeof(Renderer)).AddComponent<Animation>();
        pow.playAutomatically = false;
        pow.length = 0.5f;

        add("levelInfo", 0f, 5f, root, typeof(GUIText));
        add("bestScore", 0f, 2f, root, typeof(GUIText));
        add("currentScore", 0f, 1.5f, root, typeof(GUIText));
        add("oneStar", -1f, 3f, root, typeof(Renderer));
        add("twoStars", 0f, 3f, root, typeof(Renderer));
        add("threeStars", 1f, 3f, root, typeof(Renderer));

        string[] buttons = { "restart", "select", "next" };
        for (int i = 0; i < buttons.Length; i++) {
            // restart, select and next sit 2 units apart, at x -2, 0 and 2.
            add(buttons[i], 2f * i - 2f, -2f, root, typeof(LevelComplete), typeof(Collider2D), typeof(AudioSource));
        }
        add("share-facebook", 0f, -4f, root, typeof(LevelComplete), typeof(Collider2D), typeof(AudioSource));

        Animation rate = add("rating", 0f, 0.5f, root, typeof(RateAnimEvents), typeof(AudioSource)).AddComponent<Animation>();
        // The rating animation plays automatically once a copy is in the scene. At 0.2, 0.6 and
        // 0.8 seconds it sends each function name to the scripts on rating. The 1-second length
        // keeps it playing past the last event.
        rate.events = new[] { (0.2f, "whoosh"), (0.6f, "addBonusPoints"), (0.8f, "boomParticles") };
        rate.length = 1f;
        return root;
    }
}
