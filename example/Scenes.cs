// The three scenes as their scene files would hold them, built in code for the Unity stand-in.
using System;
using System.Reflection;
using Fenverio.WallBreaker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    /// <summary>
    /// The array order is the build index: Menu is 0, which Host.Start loads, Level01 is 1 and
    /// Level02 is 2; loading by name looks the name up here.
    /// </summary>
    public static readonly (string name, Action build)[] All = { ("Menu", Menu), ("Level01", Level01), ("Level02", Level02) };

    /// <summary>
    /// Coordinates are world positions: the position is set before the parent, and setting a parent
    /// does not move the object.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.position = new Vector2(x, y);
        obj.transform.parent = parent?.transform;
        return obj;
    }

    // A private [SerializeField] field, set as the inspector would.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The Rigidbody2D lets the engine move the object each step by its velocity.
    /// </summary>
    static GameObject Body(string name, float x, float y, int layer = 0, string tag = "Untagged", GameObject parent = null)
    {
        GameObject obj = Make(name, x, y, parent);
        obj.layer = layer;
        obj.tag = tag;
        obj.AddComponent<Rigidbody2D>();
        return obj;
    }

    static void Menu()
    {
        GameObject menu = Make("Menu");
        menu.AddComponent<MenuManager>();
        Make("Name", 0, 1, menu).AddComponent<TMP_InputField>();
        GameObject sample = Make("Dropdown Sample", 0, -2);
        DropdownSample dropdownSample = sample.AddComponent<DropdownSample>();
        Set(dropdownSample, "dropdownWithoutPlaceholder", Make("Dropdown", -2, -2, sample).AddComponent<TMP_Dropdown>());
        TMP_Dropdown withPlaceholder = Make("Dropdown With Placeholder", 2, -2, sample).AddComponent<TMP_Dropdown>();
        withPlaceholder.value = -1;
        Set(dropdownSample, "dropdownWithPlaceholder", withPlaceholder);
        Set(dropdownSample, "text", Make("Selection", 0, -3, sample).AddComponent<TextMeshProUGUI>());
    }

    // What both levels share: the manager, the leaderboard, the score and the panels.
    static void Level<T>() where T : GameManager, new()
    {
        GameObject managerObject = Make("GameManager");
        managerObject.AddComponent<AudioSource>();
        T manager = managerObject.AddComponent<T>();
        manager.startDelay = 1;
        manager.winSound = new AudioClip { name = "Win" };
        manager.looseSound = new AudioClip { name = "Loose" };
        Make("XMLManager").AddComponent<XMLManager>();
        manager.scoreText = Make("Score", -6, 4.5f).AddComponent<Text>();
        manager.scoreText.text = "Score: ";
        // Only the ready panel starts active; the other panels and their texts are skipped by show
        // and cannot be found by name until the game activates them.
        manager.readyPanel = Panel("Ready Panel", true);
        manager.winPanel = Panel("Win Panel", false);
        manager.loosePanel = Panel("Loose Panel", false);
        manager.HSPanel = Panel("High Score Panel", false);
    }

    static GameObject Panel(string name, bool active)
    {
        GameObject panel = Make(name);
        // Every panel has a child named Text, so finding Text by name gets the first active one.
        Make("Text", 0, 0, panel).AddComponent<Text>();
        panel.SetActive(active);
        return panel;
    }

    static void Level01()
    {
        Level<GameManager>();
        Paddle paddle = Body("Paddle", 0, -4).AddComponent<Paddle>();
        // As the paddle's child the ball moves with it, and with simulated off the engine does not
        // apply its velocity.
        Ball ball = Body("Ball", 0, -3.75f, parent: paddle.gameObject).AddComponent<Ball>();
        ball.GetComponent<Rigidbody2D>().simulated = false;
        ball.gameObject.AddComponent<AudioSource>();
        ball.sprites = new[] { new Sprite { name = "Ball 1" }, new Sprite { name = "Ball 2" }, new Sprite { name = "Ball 3" } };
        ball.gameObject.AddComponent<SpriteRenderer>().sprite = ball.sprites[0];
        ball.hitSounds = new[] { new AudioClip { name = "Hit 1" }, new AudioClip { name = "Hit 2" } };
        ball.kickSound = new AudioClip { name = "Kick" };
        for (int i = 1; i <= 3; i++)
            Make("Brick " + i, 2 * i - 4, 2).AddComponent<Brick>();
        // The wall is a Brick too but unbreakable, so it scores nothing and is not counted among
        // the bricks left to win.
        Make("Wall", 0, 4).AddComponent<Brick>().breakable = false;
        GameObject deadZone = Make("Dead Zone", 0, -5.5f);
        deadZone.AddComponent<AudioSource>().clip = new AudioClip { name = "Miss" };
        deadZone.AddComponent<DeadZone>();
        GameObject bonus = Make("Bonus", 6, 0);
        bonus.AddComponent<VideoPlayer>();
        bonus.AddComponent<Bonus>();
        Make("Quad", 6, 0, bonus).SetActive(false);
    }

    static void Level02()
    {
        Level<InvaderManager>();
        // Engine.Prefab takes each template out of the loaded objects, so it neither runs nor is
        // found; components added afterwards still belong to it. The layer numbers decide which
        // contacts GetIgnoreLayerCollision filters out in the host.
        GameObject bulletPrefab = Engine.Prefab(Body("Bullet", 0, 0, 11));
        bulletPrefab.AddComponent<bullet>();
        GameObject shotPrefab = Engine.Prefab(Body("Shot", 0, 0, 8));
        shotPrefab.AddComponent<Shot>();
        Boss boss = Engine.Prefab(Body("Boss", 0, 0, 12, "Boss")).AddComponent<Boss>();
        boss.bullet = shotPrefab;
        Body("Spaceship", 0, -4).AddComponent<Spaceship>().bullet = bulletPrefab;
        Ennemy invaders = Body("Invaders", 0, 0).AddComponent<Ennemy>();
        invaders.bullet = shotPrefab;
        invaders.boss = boss.gameObject;
        string[] rows = { "First Row", "Second Row", "Third Row", "Fourth Row", "Fifth Row" };
        for (int r = 1; r <= rows.Length; r++)
        {
            // Row r sits at y = 5 - r, so the first row is at 4 and the fifth at 0; its two
            // invaders, at x -1 and 1, carry the row's name as their tag.
            GameObject row = Make(rows[r - 1], 0, 5 - r, invaders.gameObject);
            Body($"Invader {r}-1", -1, 5 - r, 7, rows[r - 1], row);
            Body($"Invader {r}-2", 1, 5 - r, 7, rows[r - 1], row);
        }
        // The triggers stand at x -8 and 8, and the invaders keep them as GameObjects.
        invaders.leftTrigger = Make("Left Trigger", -8).AddComponent<Trigger>().gameObject;
        invaders.rightTrigger = Make("Right Trigger", 8).AddComponent<Trigger>().gameObject;
        GameObject deadZone = Make("Dead Zone", 0, -6);
        // Unlike the first level's dead zone, this AudioSource gets no clip.
        deadZone.AddComponent<AudioSource>();
        deadZone.AddComponent<DeadZone>();
    }
}
