/*
 * Holds the global game state as a singleton that the other managers read: the Gameplay/GameOver
 * state, the two-second boost flag, and the survival time shown as the score. Boost and Lose drive
 * their own sound, text and thruster changes, with the delayed parts done in coroutines. During
 * GameOver, Escape reloads the Game scene, which rebuilds every object and so resets all state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public enum State
    {
        Gameplay,
        GameOver
    }
    public static GameManager Instance;
    public AudioSource backgroundAudio;
    public AudioSource loseAudio;
    public Text gameOverText;
    public Text scoreText;
    public Text boostText;
    public GameObject thruster;
    public AudioSource thrustAudio;

    private float _time;

    public float speedMultiplier { get; protected set; }
    /// <summary>
    /// Defaults to Gameplay, the enum's first value, so play starts without any setter call.
    /// </summary>
    public State state { get; protected set; }
    public bool isBoosting { get; protected set; }

    void Awake()
    {
        Instance = this;
        backgroundAudio.Play();
    }

    public void Boost()
    {
        // Calls during an active boost are ignored, so the two-second timer is neither restarted
        // nor stacked.
        if (!isBoosting)
        {
            boostText.gameObject.SetActive(true);
            isBoosting = true;
            thrustAudio.Play();
            thruster.SetActive(true);
            StartCoroutine(DoBoost());
        }
    }

    IEnumerator DoBoost()
    {
        yield return new WaitForSeconds(2f);
        boostText.gameObject.SetActive(false);
        thruster.SetActive(false);
        isBoosting = false;
        thrustAudio.Stop();
    }

    public void Lose()
    {
        // Setting GameOver first stops the spawners, the scrolling and the score at once; the lose
        // sound and text follow a second later.
        state = State.GameOver;
        backgroundAudio.Stop();
        StartCoroutine(LoseDelay());
    }

    IEnumerator LoseDelay()
    {
        yield return new WaitForSeconds(1f);
        loseAudio.Play();
        gameOverText.gameObject.SetActive(true);
    }

    public void UpdateScore()
    {
        // Adds one frame's time per call, so it must run exactly once per Gameplay frame; for
        // example, 3.14159 seconds shows as Time: 3.14.
        _time += Time.deltaTime;
        scoreText.text = "Time: " + _time.ToString("0.00");
    }

    // Update is called once per frame
    void Update()
    {
        // check restart
        if (state == State.GameOver)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene("Game");
            }
        }
        else
        {
            UpdateScore();
        }
    }
}
