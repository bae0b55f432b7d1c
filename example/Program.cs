// The start: does the engine's part for the player's scripts in src/. It builds the scenes in code,
// reads commands from standard input, sets the input, runs frames and prints a status line after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Set by BuildGame each time the Game scene is built, so Do, Status and the tests reach the
    /// live objects; after a scene change they still point at the old ones.
    /// </summary>
    public static GameObject player, slowMoEffect;
    public static PlayerMovement movement;
    public static PlayerHealth health;
    public static PlayerShooting shooting;
    public static PlayerHUD hud;
    public static GunSwitcher switcher;
    public static Camera camera;
    /// <summary>
    /// One shared instance: Projectile.goldSprite is this sprite, and Status and the tests find
    /// gold shots by comparing against it by reference.
    /// </summary>
    public static Sprite gold = Blank("gold");

    static Sprite Blank(string name) => new Sprite { name = name };
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Setting the parent keeps the child's world position, so a child made at the origin stays
    /// there until it is moved.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>Resets the shared input and time, registers the scenes, loads the game and runs its first frame.</summary>
    public static void Start()
    {
        // Makes the two-decimal fields of Status print, and the numbers in commands parse, with a
        // dot on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Time.timeScale = 1;
        // Input and timeScale are static and outlive a scene, so every Start clears them; the
        // mouse goes to the screen centre, (640, 360) on the 1280 by 720 screen.
        Input.axes.Clear();
        Input.buttons.Clear();
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        // Load calls these builders after emptying the object list, so every object they make
        // belongs to the new scene.
        Engine.scenes["Game"] = BuildGame;
        Engine.scenes["GameOverScreen"] = () =>
        {
            var screen = new GameObject("ScoreDisplay");
            screen.AddComponent<Text>();
            screen.AddComponent<ScoreDisplay>();
        };
        Engine.Load("Game");
        // One frame of 0.01 s, so the behaviours just built have had Start before the first
        // command.
        Engine.Run(Engine.frame);
    }

    static void BuildGame()
    {
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(5, 0, -10);
        camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        var scoreText = new GameObject("Score").AddComponent<Text>();
        var powerupIcon = new GameObject("PowerupIcon").AddComponent<Image>();
        powerupIcon.enabled = false;
        slowMoEffect = new GameObject("SlowMoEffect");
        slowMoEffect.SetActive(false);

        var projectile = new GameObject("Projectile");
        Engine.objects.Remove(projectile); // a prefab: only its clones live in the scene
        // Kept out of the object list, the prefab gets no Start or Update, its body is never
        // moved, and Shots does not count it.
        projectile.AddComponent<Rigidbody2D>();
        projectile.AddComponent<SpriteRenderer>().sprite = Blank("projectile");
        projectile.AddComponent<Projectile>().goldSprite = gold;

        player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<SpriteRenderer>().sprite = Blank("healthy");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<AudioSource>();
        movement = player.AddComponent<PlayerMovement>();
        movement.speedUpFX = Child("SpeedUpFX", player);
        health = player.AddComponent<PlayerHealth>();
        health.DamageStates = new[] { Blank("healthy"), Blank("damaged"), Blank("critical") };
        health.damageSound = Clip("damage", 0.3f);
        health.deathSound = Clip("death", 1.5f);
        health.shieldImg = Blank("shield");
        health.brokenShieldImg = Blank("brokenShield");
        health.brokenShieldSound = Clip("shieldBreak", 0.4f);
        var shield = Child("Shield", player);
        shield.AddComponent<AudioSource>();
        health.ShieldSprite = shield.AddComponent<SpriteRenderer>();
        hud = player.AddComponent<PlayerHUD>();
        hud.scoreText = scoreText;
        hud.powerupIcon = powerupIcon;
        hud.burstSprite = Blank("burst");
        hud.minigunSprite = Blank("minigun");
        hud.goldengunSprite = Blank("goldenGun");
        hud.shieldSprite = Blank("shield");
        hud.slowmoSprite = Blank("slowMo");
        hud.speedupSprite = Blank("speedUp");

        var gun = Child("Gun", player);
        // World x 0.5 with the player at the origin; as a child it then moves with the player.
        gun.transform.position = new Vector3(0.5f, 0);
        gun.AddComponent<AudioSource>();
        switcher = gun.AddComponent<GunSwitcher>();
        // The names must match the strings passed to SwitchGun; SwitchGun("basic") then leaves
        // only the basic model active.
        switcher.guns = new[] { "basic", "burst", "golden", "minigun" }.Select(name => Child(name, gun)).ToArray();
        switcher.SwitchGun("basic");
        shooting = gun.AddComponent<PlayerShooting>();
        shooting.muzzle = Child("Muzzle", gun).transform;
        shooting.muzzle.position = new Vector3(1, 0);
        shooting.projectilePrefab = projectile;
        shooting.slowMoEffect = slowMoEffect;
        shooting.primaryFireRate = 0.25f;
        shooting.primaryProjectileVelocity = 20;
        shooting.primaryProjectilesPerFire = 1;
        shooting.primarySpread = 0.5f;
        shooting.primaryShotSound = Clip("shot", 0.1f);

        cameraObject.AddComponent<CameraFollow>().player = movement;
    }

    /// <summary>A powerup of that kind meets the other object's collider, as the engine's trigger.</summary>
    public static GameObject Touch(PowerupScript.powerupType kind, GameObject other)
    {
        // A new pickup on each call; it is made during a command, so its Start runs only on the
        // next frame.
        var pickup = new GameObject("Powerup");
        var powerup = pickup.AddComponent<PowerupScript>();
        powerup.type = kind;
        powerup.powerUpSound = Clip("powerUp", 0.5f);
        // The engine detects no collisions, so the trigger message is sent here; other must carry
        // a Collider2D, and if that collider is disabled nothing is sent and the pickup stays.
        var collider = other.GetComponent<Collider2D>();
        if (collider.enabled)
            pickup.SendMessage("OnTriggerEnter2D", collider);
        return pickup;
    }

    public static void Do(string command)
    {
        // Commands are words split on spaces: "axes v h" sets Vertical then Horizontal, "fire 1"
        // holds Fire1 and any other number releases it, "wait s" runs s / 0.01 frames rounded, and
        // "hit" and "points" call the player's scripts at once.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing word throws IndexOutOfRangeException and a word that is not a number throws
        // FormatException; Main reports both.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "axes": Input.axes["Vertical"] = Number(1); Input.axes["Horizontal"] = Number(2); break;
            case "fire": if (Number(1) == 1) Input.buttons.Add("Fire1"); else Input.buttons.Remove("Fire1"); break;
            case "mouse": Input.mousePosition = new Vector3(Number(1), Number(2)); break;
            case "wait": Engine.Run(Number(1)); break;
            // Enum.Parse matches the kind's name case-sensitively and throws ArgumentException for
            // an unknown one, which Main reports like an unknown command.
            case "touch": Touch(Enum.Parse<PowerupScript.powerupType>(words[1]), player); break;
            case "hit": health.TakeDamage(Number(1)); break;
            case "points": hud.IncreaseScore(int.Parse(words[1])); break;
            default: throw new ArgumentException("no such command");
        }
    }

    public static GameObject[] Shots() => Engine.objects.Where(o => o.GetComponent<Projectile>() != null).ToArray();

    public static string Status()
    {
        // The game over scene builds one object, so its text is the first object's.
        if (Engine.scene != "Game")
            return $"scene={Engine.scene} text={Engine.objects[0].GetComponent<Text>().text}";
        var icon = hud.powerupIcon;
        var shield = health.ShieldSprite;
        var shots = Shots();
        // Comma-joined names of the active objects among those given, empty when none is active.
        string Shown(params GameObject[] all) => string.Join(",", all.Where(o => o.activeSelf).Select(o => o.name));
        // The Vector2 cast makes the position print as (x, y) with two decimals.
        return $"t={Engine.time:0.00} pos={(Vector2)player.transform.position} vel={player.GetComponent<Rigidbody2D>().velocity} " +
            $"offset={movement.GetCameraOffset():0.00} cam={camera.transform.position.x:0.00} score={hud.scoreText.text} " +
            $"icon={(icon.enabled ? icon.sprite.name : "none")} gun={Shown(switcher.guns)} ammo={shooting.secondaryAmmo} " +
            $"shots={shots.Length} gold={shots.Count(s => s.GetComponent<SpriteRenderer>().sprite == gold)} " +
            $"look={player.GetComponent<SpriteRenderer>().sprite.name} shield={(shield.gameObject.activeSelf ? shield.sprite.name : "off")} " +
            $"fx={Shown(movement.speedUpFX, slowMoEffect)} timeScale={Time.timeScale}";
    }

    public static void Main()
    {
        Start();
        // Reads until end of input, skipping blank lines, and prints one status line per command.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim() == "")
                continue;
            try
            {
                // If Do throws, no status is printed; only the three caught exception types are
                // reported, and any other ends the program.
                Do(line);
                Console.WriteLine(Status());
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"cannot do \"{line}\": {e.Message}");
            }
        }
    }
}
