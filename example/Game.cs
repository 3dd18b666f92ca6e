// The host's part of Unity: builds the scenes from the real scripts, feeds typed keys, shows the state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    public static Menu menu;
    public static Player player;
    public static Gun gun;
    public static Camera cam;
    public static GameObject pauseMenu, fruit;
    public static GameObject[] enemies;
    public static Transform platform;
    public static Transform[] spawners;
    /// <summary>
    /// Set by the Application.quitting handler and never cleared in this class, so once a quit has
    /// been raised every later Command returns false and Main stops reading.
    /// </summary>
    static bool quit;

    /// <summary>
    /// Key names a command may hold. Several join with '+', so "right+space" holds the right arrow
    /// and space on the same frames.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new()
    {
        ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["up"] = KeyCode.UpArrow,
        ["space"] = KeyCode.Space, ["escape"] = KeyCode.Escape,
    };

    /// <summary>
    /// Runs once, the first time Game is touched, so the quitting handler is subscribed a single
    /// time even when Start is called again.
    /// </summary>
    static Game() => Application.quitting += () => quit = true;

    public static void Main()
    {
        Start();
        Console.WriteLine(Show());
        // Reads until end of input or until Command reports a quit, and prints the state after
        // every command that ran.
        for (string line; (line = Console.ReadLine()) != null && Command(line);) Console.WriteLine(Show());
    }

    /// <summary>
    /// Registers MainMenu as scene 0 and Level as scene 1. Engine.Start builds scene 0 at once, and
    /// a later load of index 1 rebuilds the level from scratch.
    /// </summary>
    public static void Start() => Engine.Start(MainMenu, Level);

    // Runs one typed command; false once the game has quit.
    public static bool Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line splits to nothing and runs no frame.
        if (words.Length == 0) return true;
        // The buttons' OnClick.
        Action click = words[0] switch
        {
            "play" => menu.PlayButton, "quit" => menu.QuitGame, "resume" => menu.Resume, "menu" => menu.QuitToMainMenu, _ => null,
        };
        // Keys named by the first word. The list stays empty after a button, so that button's
        // frames run with nothing held. An exception from a button is printed, and the frames
        // still run.
        var held = new List<KeyCode>();
        if (click != null)
            try { click(); }
            catch (Exception e) { Console.WriteLine(e.Message); }
        else
            foreach (var word in words[0].Split('+'))
                if (keys.TryGetValue(word, out var key)) held.Add(key);
                else if (word != "none") Console.WriteLine($"unknown word: {word}");
        // The second word is the frame count, default 1. "right 30" runs 30 frames with the right
        // arrow held, "up x" runs one, and "none 0" or a negative count runs none. The held keys
        // apply to every frame of the count.
        for (int i = words.Length > 1 && int.TryParse(words[1], out var n) ? n : 1; i > 0; i--) Engine.Frame(held.ToArray());
        return !quit;
    }

    public static string Show()
    {
        var s = $"scene {SceneManager.GetActiveScene().buildIndex} time {Time.time:F2} timeScale {Time.timeScale} cursor {Cursor.lockState} visible {Cursor.visible}";
        // In the main menu MainMenu has cleared player, so only the header is returned.
        if (player == null) return s;
        var p = player.transform;
        s += $" | player {p.position} facing {(p.right.x > 0 ? "right" : "left")} hp {Player.hp} serum {gun.serum} Moving {player.anim.GetBool("Moving")}"
            + $" trail {player.GetComponent<TrailRenderer>().enabled} | camera x {cam.transform.position.x:F2} | pause menu {pauseMenu.activeSelf}";
        // Only active, undestroyed scene objects are listed. Health is blank for fruit and
        // splashes, which have no Enemy component.
        foreach (var o in new[] { "Enemy", "fruit", "splash" }.SelectMany(GameObject.FindGameObjectsWithTag))
            s += $" | {o.name} {o.GetComponent<Enemy>()?.Health} {o.transform.position}";
        return s;
    }

    static void MainMenu()
    {
        player = null;
        menu = new GameObject("Menu").AddComponent<Menu>();
    }

    static void Level()
    {
        // Layer 8 is the one bit set in the player's groundLayer mask below, so raycasts with that
        // mask hit only this box. As a solid box without a body, it is also a box that falling
        // bodies land on.
        Box("Ground", new Vector3(10, -3, 0), 50, 1, false).layer = 8;
        platform = Box("Platform", new Vector3(6.84f, -0.65f, 0), 2, 0.5f, false).AddComponent<MovingPlatform>().transform;

        var body = Box("Player", new Vector3(0, -2, 0), 1, 1, false);
        body.tag = "Player";
        body.AddComponent<Rigidbody2D>();
        player = body.AddComponent<Player>();
        player.anim = body.AddComponent<Animator>();
        // Set runs after AddComponent has already sent Awake to each script here, because the
        // object is in the scene. It runs before Start, which the next Engine.Frame sends, so the
        // scripts can read these fields from Start on.
        Set(player, "tRenderer", body.AddComponent<TrailRenderer>());
        Set(player, "groundLayer", new LayerMask { value = 1 << 8 });
        // A child half a unit along x, so Transform places and turns it with the player.
        var barrel = new GameObject("Barrel") { transform = { parent = body.transform, localPosition = new Vector3(0.5f, 0, 0) } };
        player.gun = gun = barrel.AddComponent<Gun>();
        gun.player = player;
        // The bullet, like the enemies and the collectable fruit, is an asset kept out of the
        // scene. Nothing updates it, and Instantiate copies it and wakes the copy.
        var bullet = Box("Bullet", Vector3.zero, 0.2f, 0.2f, true, true);
        bullet.tag = "bullet";
        bullet.AddComponent<Bullet>();
        Set(gun, "barrel", barrel.transform);
        Set(gun, "bullet", bullet);

        cam = new GameObject("Camera") { transform = { position = new Vector3(0, 0, -10) } }.AddComponent<Camera>();
        Set(cam, "player", body.transform);
        new GameObject("Settings").AddComponent<Settings>();
        pauseMenu = new GameObject("PauseMenu");
        pauseMenu.SetActive(false);
        menu = new GameObject("Menu").AddComponent<Menu>();
        Set(menu, "pauseMenu", pauseMenu);

        var blender = Box("Blender", new Vector3(10, -2, 0), 2, 1, true).AddComponent<Blender>();
        // The splash is an asset as well, so none shows in the level until one is copied from it.
        Set(blender, "splathEffect", new GameObject("Splash", true) { tag = "splash" });
        var collectable = Fruit(Vector3.zero, true);
        // The one fruit placed in the level. The collectable above is the prefab handed to every
        // enemy.
        fruit = Fruit(new Vector3(3, -1.5f, 0), false);
        enemies = [Enemy<Kiwi>(collectable), Enemy<Orange>(collectable), Enemy<Pineapple>(collectable), Enemy<Rqpa>(collectable), Enemy<Tomato>(collectable)];
        // Four spawn points on the line y -2, at x 16, 20, 24 and 28, handed to Spawn with the
        // enemy prefabs.
        spawners = new[] { 16, 20, 24, 28 }.Select(x => new GameObject("Spawner") { transform = { position = new Vector3(x, -2, 0) } }.transform).ToArray();
        var spawn = new GameObject("Spawn").AddComponent<Spawn>();
        Set(spawn, "enemies", enemies);
        Set(spawn, "spawners", spawners);
    }

    /// <summary>
    /// Every object built here is a box. Width and height become the collider size around the
    /// position, and trigger decides whether it is solid or only reports overlaps.
    /// </summary>
    static GameObject Box(string name, Vector3 position, float width, float height, bool trigger, bool asset = false)
    {
        var o = new GameObject(name, asset);
        o.transform.position = position;
        var box = o.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return o;
    }

    static GameObject Fruit(Vector3 position, bool asset)
    {
        var o = Box("Fruit", position, 0.5f, 0.5f, true, asset);
        o.tag = "fruit";
        var rb = o.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        var fruits = o.AddComponent<Fruits>();
        Set(fruits, "rb", rb);
        Set(fruits, "dropPos", new Vector3(10, 1, 0));
        return o;
    }

    static GameObject Enemy<T>(GameObject collectable) where T : Enemy, new()
    {
        // The prefab is named after its script type. Gravity 0 keeps it from falling.
        var o = Box(typeof(T).Name, Vector3.zero, 1, 1, true, true);
        o.tag = "Enemy";
        o.AddComponent<Rigidbody2D>().gravityScale = 0;
        Set(o.AddComponent<T>(), "fruitCollectable", collectable);
        return o;
    }

    // Sets a serialized field, private or not, as Unity's scene loading does.
    static void Set(object target, string field, object value)
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Type.GetField does not return private fields declared on a base class, so the search
        // climbs the base types. If no class declares the field, t becomes null and the next call
        // throws NullReferenceException.
        var t = target.GetType();
        while (t.GetField(field, any) == null) t = t.BaseType;
        t.GetField(field, any).SetValue(target, value);
    }
}
