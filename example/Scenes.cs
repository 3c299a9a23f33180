/*
 * Builds in code the three scenes that Host loads by build index: a boot object, the menu canvas
 * with its four panels, panel animation, music clip and fonts, and the game with its prefabs,
 * terrain pieces, world streamer and player. Each builder makes its roots with Root, fills in
 * components and fields, then hands the roots to Wake. The order of Wake's arguments is the order
 * in which their behaviours get Awake and OnEnable. Terrain, Points, Child and Panel build the
 * hierarchy, and Find and Shown let Program inspect what is running.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, made in code as the scene files would make them: each root is wired while
/// inactive and woken at the end, so every field is set before Awake. The art is blank placeholders.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Lives in the system temp folder; Game hands it to GlobalState through _saveDirectory before
    /// the state object wakes.
    /// </summary>
    public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "example-saves");

    public static void Register() {
        // Host runs builder n when it loads scene n, after destroying the roots not kept by
        // DontDestroyOnLoad; a second AddScene with the same index replaces the builder.
        Host.AddScene(0, Boot);
        Host.AddScene(1, Menu);
        Host.AddScene(2, Game);
    }

    static void Boot() {
        // Not made through Root, so the object is active from the start and Initialize gets Awake
        // and OnEnable inside this constructor call.
        new GameObject("Boot", typeof(Initialize));
    }

    static void Menu() {
        GameObject state = Root("GlobalState");
        state.AddComponent<GlobalState>();

        GameObject canvas = Root("Canvas");
        MenuController menu = canvas.AddComponent<MenuController>();
        // AudioClip.Create takes the length in samples, the channel count and the frequency: 44100
        // samples at 44100 Hz make one second of stereo.
        menu.bgm = AudioClip.Create("bgm", 44100, 2, 44100, false);
        menu.mainMenu = Panel("MainMenu", canvas, "Play", "How to Play", "Credits");
        menu.howToPlay = Panel("HowToPlay", canvas, "Run and dodge the mines.");
        menu.credits = Panel("Credits", canvas, "Made by the team.");
        menu.quitScreen = Panel("QuitScreen", canvas, "Quit the game?");

        // The main menu panel moves up from the bottom, grows and fades in each time it is shown.
        menu.mainMenu.AddComponent<Image>();
        // Added while the canvas root is still inactive, so every setting below is in place before
        // the animation's Awake.
        UiAnimation animation = menu.mainMenu.AddComponent<UiAnimation>();
        animation.snapToSettingsOnAwake = animation.animateOnEnabled = animation.resetOnDisable = true;
        animation.move = animation.scale = animation.color = animation.moveCallEventsOnEnd = true;
        animation._startPosition = Pivot.BottomMiddle;
        animation._endPosition = Pivot.MiddleMiddle;
        animation.moveSpeed = animation.scaleSpeed = animation.colorSpeed = 0.2f;
        animation.moveSnapThreshold = 1f;
        animation.scaleSnapThreshold = 0.01f;
        // Only alpha changes, from 0 to 255: the panel fades from transparent white to opaque
        // white.
        animation.startColor = new Color32(255, 255, 255, 0);
        animation.endColor = new Color32(255, 255, 255, 255);
        animation.colorSnapThreshold = 8f;
        // Writes the panel's world position whenever the UiAnimation invokes callEvent; callEvent
        // is not null here because AddComponent gives an unset public UnityEvent field an empty
        // event.
        animation.callEvent.AddListener(() => Console.WriteLine("Main menu panel in place at " + animation.transform.position));

        GameObject fonts = Root("Fonts");
        FontController fontController = fonts.AddComponent<FontController>();
        // These fonts carry only a name; Program prints the font name of each Text to show which
        // one was applied.
        fontController.androidFont = new Font { name = "Roboto" };
        fontController.iosFont = new Font { name = "San Francisco" };

        // The state root goes first, so GlobalState is awake and enabled before FontController and
        // MenuController get their messages.
        Wake(state, fonts, canvas);
    }

    /// <summary>
    /// Each text becomes a child object named by that string, with a Text component whose content
    /// is left unset; the RectTransform replaces the panel's plain Transform.
    /// </summary>
    static GameObject Panel(string name, GameObject canvas, params string[] texts) {
        GameObject panel = Child(name, canvas.transform, Vector3.zero, typeof(RectTransform));
        foreach (string text in texts) {
            Child(text, panel.transform, Vector3.zero, typeof(Text));
        }
        return panel;
    }

    static void Game() {
        // Prefabs are templates outside the scene: they get no messages, and FindObjectsOfType
        // skips them until Instantiate clones them.
        GameObject explosion = Host.Prefab("Explosion");
        GameObject mine = Host.Prefab("Mine");
        mine.AddComponent<BoxCollider>();
        MineBehavior mineBehavior = mine.AddComponent<MineBehavior>();
        mineBehavior.damage = 10;
        mineBehavior.explosion = explosion;
        GameObject tree = Host.Prefab("Tree");
        RandomScale treeScale = tree.AddComponent<RandomScale>();
        treeScale.scaleXRange = new Vector2(0.8f, 1.5f);
        treeScale.lockScale = true;
        GameObject bush = Host.Prefab("Bush");
        RandomScale bushScale = bush.AddComponent<RandomScale>();
        // One Vector2 value goes to both fields, so X and Z share the range 1 to 2.
        bushScale.scaleXRange = bushScale.scaleZRange = new Vector2(1f, 2f);
        bushScale.scaleYRange = new Vector2(0.5f, 1f);

        GameObject rock = Host.Prefab("Rock");
        GameObject drone = Host.Prefab("Drone");
        GameObject statue = Host.Prefab("Statue");
        // Used on the start piece and on each modular prefab. A clone copies these public arrays,
        // and the prefab references in them keep pointing at the templates, since those lie
        // outside the copied hierarchy.
        Func<GameObject, ModularTerrain> fill = piece => {
            ModularTerrain terrain = Terrain(piece);
            terrain.minePrefabs = new[] { mine };
            terrain.obstaclePrefabs = new[] { rock };
            terrain.enemyPrefabs = new[] { drone };
            terrain.evironmentPrefabs = new[] { tree, bush };
            terrain.specialPrefab = statue;
            return terrain;
        };

        GameObject state = Root("GlobalState");
        GlobalState globalState = state.AddComponent<GlobalState>();
        globalState._saveDirectory = SaveFolder;

        // The start piece is a scene root, unlike the modular pieces, which stay prefabs.
        GameObject start = Root("StartPiece");
        GameObject world = Root("World");
        WorldStreamer streamer = world.AddComponent<WorldStreamer>();
        streamer.startObj = fill(start);
        streamer.modularPrefabs = new[] { Host.Prefab("Straight"), Host.Prefab("Bend") };
        foreach (GameObject piece in streamer.modularPrefabs) {
            fill(piece);
        }
        // World sits at the origin, so the staging point is at (0, -100, -100).
        streamer.stagingPos = Child("Staging", world.transform, new Vector3(0, -100, -100)).transform;
        streamer.maxQueue = 3;
        // Set before Wake, so the streamer reference is already there when GlobalState wakes.
        globalState._worldStreamer = streamer;

        GameObject player = Root("Player");
        player.tag = "Player";
        player.AddComponent<BoxCollider>();
        Player playerScript = player.AddComponent<Player>();
        playerScript._playerController = player.AddComponent<PlayerController>();
        playerScript._playerStats = player.AddComponent<PlayerStats>();
        // Health starts at 100; PlayerStats.TakeDamage subtracts from it.
        playerScript._playerStats.health = 100;

        Wake(state, start, world, player);
    }

    /// <summary>
    /// A piece 20 long with a trigger and, per category, twice the spawn points of the most it spawns:
    /// a piece is filled twice on its first activation (OnEnable, then Start).
    /// </summary>
    public static ModularTerrain Terrain(GameObject piece) {
        ModularTerrain terrain = piece.AddComponent<ModularTerrain>();
        terrain.trigger = piece.AddComponent<BoxCollider>();
        // The end point lies 20 ahead of the piece on z; Program moves the player there before
        // sending OnTriggerExit.
        terrain.endPoint = Child("End", piece.transform, new Vector3(0, 0, 20)).transform;
        terrain.mineSpawn = Points("MinePoint", piece, 4);
        terrain.minMaxMines = new Vector2(1, 3);
        terrain.obstacleSpawn = Points("ObstaclePoint", piece, 2);
        terrain.minMaxObstacles = new Vector2(1, 2);
        terrain.enemySpawn = Points("EnemyPoint", piece, 2);
        terrain.minMaxEnemies = new Vector2(1, 2);
        terrain.environmentSpawn = Points("EnvironmentPoint", piece, 6);
        terrain.minMaxEnvironment = new Vector2(2, 4);
        return terrain;
    }

    static Transform[] Points(string name, GameObject piece, int count) {
        // Points alternate sides and step 3 forward: i=0 gives (-2, 0, 2), i=1 gives (2, 0, 5),
        // i=2 gives (-2, 0, 8), and so on, relative to the piece. With 6 points the last sits at z
        // 17, short of the end point at 20.
        return Enumerable.Range(0, count).Select(i => Child(name + i, piece.transform, new Vector3(i % 2 * 4 - 2, 0, 2 + i * 3)).transform).ToArray();
    }

    public static T[] Find<T>() where T : Component {
        // The stub's FindObjectsOfType builds an array of the exact element type, so the cast
        // holds; it covers only active scene objects, not prefabs or destroyed ones.
        return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
    }

    /// <summary>The menu's panels that are showing.</summary>
    public static GameObject[] Shown(MenuController menu) {
        // Reads activeSelf, so a panel counts as shown by its own flag even under an inactive
        // parent. The order is fixed: main menu, how to play, credits, quit screen.
        return new[] { menu.mainMenu, menu.howToPlay, menu.credits, menu.quitScreen }.Where(p => p.activeSelf).ToArray();
    }

    /// <summary>A root that wakes only when Wake activates it.</summary>
    public static GameObject Root(string name) {
        GameObject root = new GameObject(name);
        // Deactivated before any component is added, so behaviours added later stay asleep.
        root.SetActive(false);
        return root;
    }

    public static GameObject Child(string name, Transform parent, Vector3 offset, params Type[] components) {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent);
        // SetParent keeps the world position, so the position is then set to the parent's current
        // world position plus the offset; the child keeps that local offset if the parent moves.
        child.transform.position = parent.position + offset;
        foreach (Type type in components) {
            // Behaviours added here wake at once only if the parent is already active in the
            // scene.
            child.AddComponent(type);
        }
        return child;
    }

    public static void Wake(params GameObject[] roots) {
        foreach (GameObject root in roots) {
            // SetActive sends Awake and then OnEnable to every behaviour in this root's tree
            // before the next root is touched.
            root.SetActive(true);
        }
    }
}
