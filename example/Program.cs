// The start: plays the game in a terminal on the stand-in engine (stubs/UnityEngine). It does the
// engine's host part and no more: it builds the scenes, reads the keys, runs the frames and prints
// what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Builders go into Engine.scenes before anything loads. LoadScene only queues the name, and the
// first Engine.Step looks it up at the end of its frame.
Scenes.Register();
// Each sound prints the name of the object it was added to, such as "jump".
AudioSource.played += sound => Console.WriteLine("sound: " + sound.name);
SceneManager.LoadScene("Title");
var clock = Stopwatch.StartNew();
// The game time at which the next status line is due. Adding a fixed 0.25, instead of setting it
// from Time.time, keeps one line per 12.5 frames on average.
var nextLine = 0f;
while (true)
{
    // Every key buffered since the last frame lands in this one frame, and repeats of a key count
    // once. Keys outside the three mapped ones arrive as KeyCode.None, which still counts as a key
    // press.
    while (Console.KeyAvailable)
    {
        Engine.Press(Console.ReadKey(true).Key switch
        {
            ConsoleKey.Spacebar => KeyCode.Space,
            ConsoleKey.Enter => KeyCode.Return,
            ConsoleKey.Escape => KeyCode.Escape,
            _ => KeyCode.None,
        });
    }
    // A frame advances game time by exactly 0.02 s, however much real time has passed.
    Engine.Step();
    if (Time.time >= nextLine)
    {
        nextLine += 0.25f;
        // Objects with a collider or a renderer are what is on screen. Distinct keeps the player,
        // which has both, to one entry.
        var shown = Object.FindObjectsOfType<Component>().Where(c => c is Collider2D || c is Renderer).Select(c => c.gameObject).Distinct();
        // The scene name, each text, the meter's fill and each shown object with its position, for
        // example "Player (-2.0, -1.0)".
        Console.WriteLine(string.Join(" | ", new[] { Engine.sceneName }
            .Concat(Object.FindObjectsOfType<Text>().Select(t => t.text))
            .Concat(Object.FindObjectsOfType<Image>().Select(i => "meter " + i.fillAmount.ToString("0.00")))
            .Concat(shown.Select(o => $"{o.name} ({o.transform.position.x:0.0}, {o.transform.position.y:0.0})"))));
    }
    // 50 frames a second of real time.
    Thread.Sleep(Math.Max(0, (int)(Time.time * 1000f - clock.ElapsedMilliseconds)));
}

/// <summary>
/// The scenes' objects with the field values that a scene would hold, and blank placeholder art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Calling this again, as each test does, just replaces the dictionary entries.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Title"] = () =>
        {
            new GameObject("Title").AddComponent<Title>();
            Show("Title text", "SURF - press any key");
        };
        Engine.scenes["Game"] = BuildGame;
    }

    /// <summary>
    /// No script runs while this builds; Awake and Start come on the next Engine.Step, so every
    /// field set here is in place by then.
    /// </summary>
    private static void BuildGame()
    {
        var game = Add<GameManager>("GameManager");
        game.backgroundAudio = Add<AudioSource>("music");
        game.loseAudio = Add<AudioSource>("lose");
        game.thrustAudio = Add<AudioSource>("thrust");
        game.scoreText = Show("Score", "Time: 0.00");
        game.boostText = Show("Boost", "BOOST!");
        game.gameOverText = Show("Game over", "GAME OVER - Escape to restart");
        game.thruster = Art(new GameObject("Thruster"), 0.6f, 0.4f);
        game.thruster.transform.position = new Vector3(-2.8f, -1f, 0f);
        // These start inactive for the game to turn on, and the status line leaves them out until
        // then.
        foreach (var hidden in new[] { game.boostText.gameObject, game.gameOverText.gameObject, game.thruster })
        {
            hidden.SetActive(false);
        }

        var bigWaves = Add<BigWaveManager>("BigWaveManager");
        bigWaves.bigWavePrefab = Drifting("BigWave", "BigWave", 6f, 8f, 1.5f);
        // A rigidbody lets the wave trigger on enemies, which have none; it neither falls nor pushes.
        bigWaves.bigWavePrefab.AddComponent<Rigidbody2D>().gravityScale = 0f;
        // Waves appear at (5, -3). The tests show a meter at 0 giving scale 0.5, and one at 0.75
        // giving 0.75.
        bigWaves.spawnPosition = new Vector3(5f, -3f, 0f);
        bigWaves.scaleRange = new Vector2(0.5f, 1f);
        bigWaves.waveAudio = Add<AudioSource>("wave");

        var coins = Add<CoinManager>("CoinManager");
        // Coins are 0.6 square and drift left at 3 units a second, at heights within
        // coinHeightRange.
        coins.coinPrefab = Drifting("Coin", "Coin", 0.6f, 0.6f, 3f);
        coins.coinSpawnRange = new Vector2(2f, 4f);
        coins.coinHeightRange = new Vector2(-1f, 2.5f);

        var enemies = Add<EnemyManager>("EnemyManager");
        // Enemies appear at x 12 and 13, off the right edge, and the kraken drifts a little
        // faster.
        enemies.enemies = new List<Enemy> { Monster("Shark", 4f, new Vector3(12f, -1f, 0f)), Monster("Kraken", 4.5f, new Vector3(13f, -0.8f, 0f)) };
        // The tests show the first interval already lowering both ends by speedUpRate, to 2.8 and
        // 4.8 s, and later spawns lowering them down to 0.
        enemies.enemySpawnTimeRange = new Vector2(3f, 5f);
        enemies.speedUpRate = 0.2f;
        enemies.krakenAudio = Add<AudioSource>("kraken");

        // Each sea sprite's position is its left end.
        var sea = Add<BackgroundManager>("BackgroundManager");
        // Together the two sprites first span x -10 to 30, moving 1 unit a second.
        sea.waveSpeed = 1f;
        sea.wave1 = Art(new GameObject("Sea 1"), 20f, 2f);
        sea.wave1.transform.position = new Vector3(-10f, -4f, 1f);
        sea.wave2 = Art(new GameObject("Sea 2"), 20f, 2f);
        sea.wave2.transform.position = new Vector3(10f, -4f, 1f);

        var meter = Add<WaveMeter>("WaveMeter");
        meter.meterImage = Add<Image>("Meter");
        // At 0.5 a second the meter goes from 0 to 1 in 2 s, then back down.
        meter.fillRate = 0.5f;

        var player = Art(new GameObject("Player") { tag = "Player" }, 1f, 1f);
        player.transform.position = new Vector3(-2f, -1f, 0f);
        player.AddComponent<BoxCollider2D>();
        // The rigidbody makes the player's overlaps with coins, waves and enemies count as
        // triggers. With both positions frozen, the engine's physics never moves it, leaving all
        // motion to Player.
        player.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
        var surfer = player.AddComponent<Player>();
        // The tests show the player bobbing as -1 + sin(3t) · 0.2 while it surfs.
        surfer.jumpForce = 1000f;
        surfer.bounceSpeed = 3f;
        surfer.bounceHeight = 0.4f;
        surfer.sfx = Add<AudioSource>("jump");
        surfer.willhelmAudio = Add<AudioSource>("scream");
        surfer.coinAudio = Add<AudioSource>("coin");
        surfer.coinText = Show("Coins", "Coins: 0");
    }

    /// <summary>
    /// Each helper object gets a GameObject of its own name. The host, the tests and the sound
    /// lines find it by that name.
    /// </summary>
    private static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    private static Text Show(string name, string text)
    {
        var shown = Add<Text>(name);
        shown.text = text;
        return shown;
    }

    private static GameObject Art(GameObject gameObject, float width, float height)
    {
        gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds { size = new Vector3(width, height, 0f) } };
        return gameObject;
    }

    // A prefab that drifts left on its own.
    private static GameObject Drifting(string name, string tag, float width, float height, float speed)
    {
        // The collider matches the drawn size, so touching follows what is shown.
        var prefab = Art(new GameObject(name, true) { tag = tag }, width, height);
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        prefab.AddComponent<MoveRightToLeft>().speed = speed;
        return prefab;
    }

    private static Enemy Monster(string name, float speed, Vector3 spawnPosition)
    {
        // Both enemies share the tag "Enemy" and a 1.5 square; only speed and spawn point differ.
        var enemy = Drifting(name, "Enemy", 1.5f, 1.5f, speed).AddComponent<Enemy>();
        enemy.spawnPosition = spawnPosition;
        return enemy;
    }
}
