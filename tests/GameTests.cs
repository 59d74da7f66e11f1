/*
 * Plays the game's scenes frame by frame and checks what a player would see and hear. The
 * constructor registers the scenes, loads Game with one frame so the objects exist but no script
 * has run yet, and subscribes to the static sound event, which Dispose removes again. The helpers
 * step whole frames of 0.02 s: Play for a fixed time, Press for one frame with a key down, and
 * PlayUntil until a condition holds within a bound. Texts and objects are found by the names that
 * the start gives them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine's world is static, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the scenes that the start builds, pressing keys and stepping frames as a player would.
public class GameTests : IDisposable
{
    /// <summary>
    /// Names of the sounds started since this test's constructor, in order, such as "coin".
    /// </summary>
    private readonly List<string> _sounds = new List<string>();

    public GameTests()
    {
        Scenes.Register();
        Load("Game");
        // Subscribing after the load frame misses nothing, because Awake and Start only run on the
        // next Step.
        AudioSource.played += Hear;
    }

    public void Dispose()
    {
        // The event is static, so without this an old test's list would keep hearing later tests'
        // sounds.
        AudioSource.played -= Hear;
    }

    [Fact]
    public void AnyKeyOnTheTitleLoadsTheGame()
    {
        Load("Title");
        Play(1f);
        Assert.Equal("Title", Engine.sceneName);
        // KeyCode.None still makes the key set non-empty, so it counts as a key. The load is
        // queued and done at the end of this same frame.
        Press(KeyCode.None);
        Assert.Equal("Game", Engine.sceneName);
    }

    [Fact]
    public void ScoreCountsPlayTimeAndStopsAtGameOver()
    {
        Play(1f);
        Assert.Equal("Time: 1.00", Shown("Score"));
        // With no wave fired, an enemy reaches the player within the bound.
        PlayUntil(() => GameManager.Instance.state == GameManager.State.GameOver, 20f);
        var score = Shown("Score");
        Play(1f);
        Assert.Equal(score, Shown("Score"));
    }

    [Fact]
    public void SeaScrollsLeftAndEachWaveGoesFlushBehindTheOther()
    {
        Transform sea1 = All("Sea 1").Single(), sea2 = All("Sea 2").Single();
        Play(1f);
        // Sea 1 starts at -10 and moves 1 unit a second, so it is at -11 after 50 frames.
        Assert.Equal(-11f, sea1.position.x, 2);
        Object.FindObjectsOfType<BackgroundManager>().Single().waveSpeed = 10f;
        Play(2f);
        // Ten times faster for 2 s moves Sea 2 from 9 to -11. The wrapped Sea 1 must then sit one
        // sprite width, 20, to its right, with no gap.
        Assert.True(sea2.position.x < -10f);
        Assert.Equal(sea2.position.x + 20f, sea1.position.x, 3);
    }

    [Fact]
    public void CoinsAppearAtTheRightEdgeAndDriftLeft()
    {
        PlayUntil(() => All("Coin(Clone)").Any(), 4.1f);
        var coin = All("Coin(Clone)").Single();
        // Coins appear at x 11 and drift 3 a second, so a coin is at 8 one second later.
        Assert.Equal(11f, coin.position.x);
        Assert.InRange(coin.position.y, -1f, 2.5f);
        Play(1f);
        Assert.Equal(8f, coin.position.x, 1);
    }

    [Fact]
    public void EnemiesAppearAtTheirSpawnPositionAndTheKrakenSoundsHalfASecondLater()
    {
        // Single holds because the next interval is still seconds away when the first enemy shows.
        PlayUntil(() => Object.FindObjectsOfType<Enemy>().Any(), 5.1f);
        var enemy = Object.FindObjectsOfType<Enemy>().Single();
        Assert.Equal(enemy.spawnPosition.x, enemy.transform.position.x);
        Assert.Equal(enemy.spawnPosition.y, enemy.transform.position.y);
        Play(0.4f);
        Assert.DoesNotContain("kraken", _sounds);
        Play(0.2f);
        // The kraken sound falls between 0.4 and 0.6 s after the enemy appears.
        Assert.Contains("kraken", _sounds);
    }

    [Fact]
    public void EnemyIntervalsShrinkBySpeedUpRateAndStopAtZero()
    {
        var manager = Object.FindObjectsOfType<EnemyManager>().Single();
        Play(0.1f);
        // Five frames in, the first interval has already lowered 3 to 5 s by 0.2.
        Assert.Equal(2.8f, manager.enemySpawnTimeRange.x, 3);
        Assert.Equal(4.8f, manager.enemySpawnTimeRange.y, 3);
        manager.enemySpawnTimeRange = new Vector2(0.1f, 0.3f);
        // The first interval was drawn from 2.8 to 4.8 s before the change. The next one lowers
        // 0.1 to 0.3 by 0.2, which clamps to 0 to 0. Zero intervals then spawn about every frame,
        // so 25 frames give more than 20 enemies.
        PlayUntil(() => Object.FindObjectsOfType<Enemy>().Length == 2, 5.5f);
        Assert.Equal(0f, manager.enemySpawnTimeRange.x);
        Assert.Equal(0f, manager.enemySpawnTimeRange.y);
        Play(0.5f);
        Assert.True(Object.FindObjectsOfType<Enemy>().Length > 20);
    }

    [Fact]
    public void WhatSpawnsDriftsLeftAndGoesPastTheMirrorOfItsStart()
    {
        Calm();
        Fire();
        var wave = All("BigWave(Clone)").Single();
        Play(1f);
        // The wave starts at x 5 and drifts 1.5 a second, so it is at 3.5 after one second.
        Assert.Equal(3.5f, wave.position.x, 1);
        PlayUntil(() => !All("BigWave(Clone)").Any(), 8f);
        // The last position read comes from the frame it was removed, so it lies just past -6; one
        // frame moves it 0.03.
        Assert.InRange(wave.position.x, -6.05f, -6f);
    }

    [Fact]
    public void SecondSpaceFiresAWaveScaledByTheMeter()
    {
        var meter = Object.FindObjectsOfType<Image>().Single();
        Press(KeyCode.Space);
        Play(1.5f);
        // The first Space starts the meter filling at 0.5 a second, so it reads 0.75 after 1.5 s.
        Assert.Equal(0.75f, meter.fillAmount, 2);
        Press(KeyCode.Space);
        var wave = All("BigWave(Clone)").Single();
        Assert.Equal(5f, wave.position.x);
        Assert.Equal(-3f, wave.position.y);
        Assert.Equal(0.75f, wave.localScale.x, 2);
        Assert.Contains("wave", _sounds);
        // The second Space fires at the meter's fill and empties it.
        Assert.Equal(0f, meter.fillAmount);
    }

    [Fact]
    public void MeterTurnsAtOneAndZeroAndTheStartingPressDoesNotFire()
    {
        var meter = Object.FindObjectsOfType<WaveMeter>().Single();
        Press(KeyCode.Space);
        // One press only starts the meter.
        Assert.Empty(All("BigWave(Clone)"));
        Play(2.5f);
        Assert.Equal(WaveMeter.State.Down, meter.state);
        // The meter reaches 1 at 2 s and turns, falling back to 0.75 by 2.5 s.
        Assert.InRange(meter.meterImage.fillAmount, 0.7f, 0.8f);
        Play(2f);
        Assert.Equal(WaveMeter.State.Up, meter.state);
        // It hits 0 at 4 s and climbs to 0.25 by 4.5 s.
        Assert.InRange(meter.meterImage.fillAmount, 0.2f, 0.3f);
    }

    [Fact]
    public void AnEmptyMeterStillGivesTheSmallestWave()
    {
        Fire();
        // Fire's second press comes one frame after the first, so the meter barely moved, and the
        // wave still gets the low end of the scale range.
        Assert.Equal(0.5f, All("BigWave(Clone)").Single().localScale.x);
    }

    [Fact]
    public void PlayerBobsRidesAWaveAndLandsBackIntoSurfing()
    {
        Calm();
        var player = Object.FindObjectsOfType<Player>().Single();
        Play(0.5f);
        // While surfing, the player bobs about y -1, read here at the current game time.
        Assert.Equal(-1f + Mathf.Sin(Time.time * 3f) * 0.2f, player.transform.position.y, 3);
        Fire();
        // The wave lifts the player above -0.6, which puts it in Jumping.
        PlayUntil(() => player.transform.position.y > -0.6f, 5f);
        Assert.Equal(Player.State.Jumping, player.state);
        Assert.Contains("jump", _sounds);
        PlayUntil(() => player.state == Player.State.Surfing, 10f);
        Assert.InRange(player.transform.position.y, -1.2f, -0.8f);
    }

    [Fact]
    public void TouchingACoinCountsItAndRemovesIt()
    {
        Calm();
        PickUpCoin();
        Assert.Equal("Coins: 1", Shown("Coins"));
        Assert.Contains("coin", _sounds);
    }

    [Fact]
    public void EnterInTheAirSpendsACoinOnABoostThatDoublesTheDrift()
    {
        Calm();
        PickUpCoin();
        Ride();
        var coins = Coins();
        Press(KeyCode.Return);
        Assert.Equal(coins - 1, Coins());
        Assert.Equal("BOOST!", Shown("Boost"));
        Assert.Contains("thrust", _sounds);
        Assert.Single(All("Thruster"));
        Transform sea = All("Sea 1").Single(), wave = All("BigWave(Clone)").Single();
        float seaX = sea.position.x, waveX = wave.position.x;
        Play(1f);
        // A boost doubles the drift: the sea moves 2 instead of 1 in a second, and the wave 3
        // instead of 1.5.
        Assert.Equal(seaX - 2f, sea.position.x, 2);
        Assert.Equal(waveX - 3f, wave.position.x, 2);
    }

    [Fact]
    public void EnterSpendsNothingWithoutACoinOrDuringABoostWhichEndsAfterTwoSeconds()
    {
        Calm();
        Ride();
        Press(KeyCode.Return);
        // Enter with no coins starts no boost.
        Assert.False(GameManager.Instance.isBoosting);
        PickUpCoin();
        PickUpCoin();
        Ride();
        Press(KeyCode.Return);
        Press(KeyCode.Return);
        // Of two coins only one goes, because the second Enter comes during the boost.
        Assert.Equal(1, Coins());
        Play(1.9f);
        Assert.Equal("BOOST!", Shown("Boost"));
        Play(0.1f);
        // The boost lasts 2 s: it is still shown at 1.9 s, and its text is hidden by 2.0 s, so
        // Shown finds nothing.
        Assert.Null(Shown("Boost"));
        Assert.Empty(All("Thruster"));
    }

    [Fact]
    public void AWaveKillsAnEnemyWhichLosesItsColliderAndSinks()
    {
        PlayUntil(() => Object.FindObjectsOfType<Enemy>().Any(), 5.1f);
        var enemy = Object.FindObjectsOfType<Enemy>().Single();
        Fire();
        PlayUntil(() => enemy.state == Enemy.State.Dead, 4f);
        var at = enemy.transform.position;
        Play(1f);
        Assert.Null(enemy.GetComponent<BoxCollider2D>());
        Assert.Equal(at.x, enemy.transform.position.x);
        // The dead enemy stays at its x and sinks more than 3 units in a second, while play goes
        // on.
        Assert.True(enemy.transform.position.y < at.y - 3f);
        Assert.Equal(GameManager.State.Gameplay, GameManager.Instance.state);
    }

    [Fact]
    public void TouchingALiveEnemyEndsTheGame()
    {
        PlayUntil(() => GameManager.Instance.state == GameManager.State.GameOver, 20f);
        Transform player = All("Player").Single(), enemy = Object.FindObjectsOfType<Enemy>().First().transform, sea = All("Sea 1").Single();
        Vector3 playerAt = player.position, enemyAt = enemy.position, seaAt = sea.position;
        Assert.Contains("scream", _sounds);
        Assert.False(Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "music").isPlaying);
        Play(0.9f);
        // The game over text comes between 0.9 and 1.1 s after the touch. The player falls, while
        // the enemy and the sea stop drifting.
        Assert.Null(Shown("Game over"));
        Play(0.2f);
        Assert.Equal("GAME OVER - Escape to restart", Shown("Game over"));
        Assert.Contains("lose", _sounds);
        Assert.True(player.position.y < playerAt.y - 3f);
        Assert.Equal(enemyAt.x, enemy.position.x);
        Assert.Equal(seaAt.x, sea.position.x);
        PlayUntil(() => !Object.FindObjectsOfType<Enemy>().Any(), 10f);
        Assert.True(enemy.position.y < -15f);
    }

    [Fact]
    public void EscapeAtGameOverRestartsFresh()
    {
        PlayUntil(() => GameManager.Instance.state == GameManager.State.GameOver, 20f);
        var old = GameManager.Instance;
        Press(KeyCode.Escape);
        // The Escape frame loads the new scene at its end, and this one frame runs its scripts.
        // That gives a score of 0.02 and one fresh 0.2 cut to the enemy interval.
        Play(0.02f);
        Assert.NotSame(old, GameManager.Instance);
        Assert.Equal("Time: 0.02", Shown("Score"));
        Assert.Equal("Coins: 0", Shown("Coins"));
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
        Assert.Equal(2.8f, Object.FindObjectsOfType<EnemyManager>().Single().enemySpawnTimeRange.x, 3);
    }

    [Fact]
    public void EscapeDuringPlayDoesNothing()
    {
        Play(1f);
        Press(KeyCode.Escape);
        Play(0.02f);
        // 50 frames, the Escape frame and one more make 52 frames, or 1.04 s, so Escape did not
        // restart the game.
        Assert.Equal("Time: 1.04", Shown("Score"));
    }

    private void Hear(AudioSource sound)
    {
        _sounds.Add(sound.name);
    }

    private static void Load(string scene)
    {
        // LoadScene only queues the scene, and this Step builds it at the end of the frame.
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    private static void Play(float seconds)
    {
        // Rounding turns seconds into whole frames, so 0.1 s is 5 frames even where 0.1 / 0.02
        // lands a little off a whole number.
        for (var frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
        {
            Engine.Step();
        }
    }

    private static void Press(KeyCode key)
    {
        // The key is down for exactly one Step, since Step clears the keys at its end.
        Engine.Press(key);
        Engine.Step();
    }

    // Random intervals are waited out within a bound.
    private static void PlayUntil(Func<bool> done, float bound)
    {
        // The condition is checked before each frame, so a condition that already holds costs no
        // frame. The bound is counted in frames: 5.1 s allows 255.
        for (var frame = 0; !done(); frame++)
        {
            Assert.True(frame < bound / Time.deltaTime, "not within " + bound + " s");
            Engine.Step();
        }
    }

    // Two presses in a row fire the smallest wave.
    private static void Fire()
    {
        Press(KeyCode.Space);
        Press(KeyCode.Space);
    }

    private static void Ride()
    {
        // The fired wave must then reach the player and lift it into Jumping.
        Fire();
        PlayUntil(() => Object.FindObjectsOfType<Player>().Single().state == Player.State.Jumping, 5f);
    }

    // Keeps enemies away for tests about other things; set before the scene's first frame.
    private static void Calm()
    {
        // With 1000 s intervals no enemy comes within any test's length.
        Object.FindObjectsOfType<EnemyManager>().Single().enemySpawnTimeRange = new Vector2(1000f, 1000f);
    }

    // The newest coin is put at the player's resting height so that it drifts into the player;
    // later coins appear out of reach, so that the count changes only here and on a boost.
    private static void PickUpCoin()
    {
        var coins = Coins();
        Object.FindObjectsOfType<CoinManager>().Single().coinHeightRange = new Vector2(100f, 100f);
        PlayUntil(() => All("Coin(Clone)").Any(), 4.1f);
        // Last picks the newest coin, since an older one may still be on screen.
        var coin = All("Coin(Clone)").Last();
        coin.position = new Vector3(11f, -1f, 0f);
        // From x 11 at 3 a second, the coin reaches the player at x -2 after a little over 4 s.
        PlayUntil(() => Coins() != coins, 5f);
        Assert.DoesNotContain(coin, All("Coin(Clone)"));
    }

    private static int Coins()
    {
        // Reads the number after "Coins: " in the Coins text.
        return int.Parse(Shown("Coins").Substring("Coins: ".Length));
    }

    private static string Shown(string name)
    {
        // Null when no Text has that name, as with an inactive one.
        return Object.FindObjectsOfType<Text>().SingleOrDefault(t => t.name == name)?.text;
    }

    private static Transform[] All(string name)
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
    }
}
