/*
 * Runs the big-wave charge meter during Gameplay. The first Space press starts it, and the fill
 * then rises and falls between 0 and 1 at fillRate per second. The next Space press spawns a big
 * wave scaled by the current fill, then turns the meter off and empties it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveMeter : MonoBehaviour
{
    public enum State
    {
        Off,
        Up,
        Down
    }
    public State state { get; protected set; }

    public Image meterImage;
    public float fillRate;

    void Awake()
    {
        meterImage.fillAmount = 0f;
    }

    private void SetState(State newState)
    {
        state = newState;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.state == GameManager.State.Gameplay)
        {
            // Because state is checked first, the press that leaves Off only starts the meter. A
            // wave fires on a later press, using the fill at that moment, such as 0.4.
            if (state != State.Off && Input.GetKeyDown(KeyCode.Space))
            {
                BigWaveManager.Instance.SpawnBigWave(meterImage.fillAmount);
                SetState(State.Off);
                meterImage.fillAmount = 0f;
            }
            else
            {
                switch (state)
                {
                    case State.Off:
                        if (Input.GetKeyDown(KeyCode.Space))
                        {
                            SetState(State.Up);
                        }
                        break;
                    case State.Up:
                        // With fillRate 0.5, a full rise takes two seconds; any overshoot past 1
                        // is clamped before the fill turns back down.
                        meterImage.fillAmount += fillRate * Time.deltaTime;
                        if (meterImage.fillAmount >= 1f)
                        {
                            meterImage.fillAmount = 1f;
                            SetState(State.Down);
                        }
                        break;
                    case State.Down:
                        meterImage.fillAmount -= fillRate * Time.deltaTime;
                        // At zero the fill turns back up rather than stopping, so the meter keeps
                        // cycling until Space is pressed.
                        if (meterImage.fillAmount <= 0f)
                        {
                            meterImage.fillAmount = 0f;
                            SetState(State.Up);
                        }
                        break;
                }
            }
        }
    }
}
