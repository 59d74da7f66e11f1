/*
 * Runs a surfing player through a small state machine. While Surfing it bobs on a sine curve.
 * While it overlaps a "BigWave" trigger it is pushed upward, and once out of the wave it falls
 * under physics back to its starting height. Touching an "Enemy" kills it. Trigger callbacks act
 * only while GameManager reports Gameplay. Collected coins can be spent with Return while airborne
 * to call GameManager.Boost.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    public enum State {
        Surfing,
        Jumping,
        Falling,
        Dead,
        None, 
    }
    /// <summary>
    /// Starts as Surfing, the enum's first member, since nothing sets it before the first Update.
    /// </summary>
    public State state {
        get;
        protected set;
    }
    public float jumpForce;
    public float bounceSpeed;
    public float bounceHeight;
    public AudioSource sfx;
    public AudioSource willhelmAudio;
    public AudioSource coinAudio;
    public Text coinText;
    private float _startingHeight;
    private Rigidbody2D _rigid;
    private int _coins;
    private bool _isBoosting;


    private void Awake() {
        _rigid = GetComponent<Rigidbody2D>();
    }

    private void Bounce() {
        // The sine in [-1, 1] times half of bounceHeight swings the player by bounceHeight in
        // total; bounceHeight 1 gives offsets from -0.5 to 0.5 around _startingHeight.
        var offset = Mathf.Sin(Time.time * bounceSpeed) * bounceHeight / 2;
        transform.position = new Vector3(transform.position.x, _startingHeight + offset, transform.position.z);
    }

    private void Die() {
        willhelmAudio.Play();
        SetState(State.Dead);
    }

    private void Drop() {
        // Leaving only X frozen lets gravity pull the body down after death.
        _rigid.constraints = RigidbodyConstraints2D.FreezePositionX;
    }

    private void OnTriggerStay2D(Collider2D collider) {
        if (GameManager.Instance.state == GameManager.State.Gameplay) {
            if (collider.tag == "BigWave") {
                _rigid.AddForce(new Vector2(0, jumpForce) * Time.deltaTime);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        if (GameManager.Instance.state == GameManager.State.Gameplay) {
            if (collider.tag == "BigWave") {
                SetState(State.Jumping);
                // Drops the Y freeze set on landing so the wave's force can lift the body.
                _rigid.constraints = RigidbodyConstraints2D.FreezePositionX;
            } else if (collider.tag == "Enemy") {
                Die();
                GameManager.Instance.Lose();
            } else if (collider.tag == "Coin") {
                PickupCoin(collider);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider) {
        if (GameManager.Instance.state == GameManager.State.Gameplay) {
            if (collider.tag == "BigWave") {
                SetState(State.Falling);
            }
        }
    }

    private void PickupCoin(Collider2D collider) {
        Destroy(collider.gameObject);
        _coins++;
        UpdateCoinText();
        coinAudio.Play();
    }

    private void SetState(State newState) {
        if (newState == State.Jumping) {
            sfx.Play();
        }
        state = newState;
    }

    private void Start() {
        _startingHeight = transform.position.y;
    }

    private void Update() {
        switch(state) {
            case State.Dead:
                Drop();
                // Below -10, the None state stops all per-frame work, as no case handles it.
                if (transform.position.y < -10) {
                    SetState(State.None);
                }
                break;
            case State.Surfing:
                Bounce();
                break;
            case State.Jumping:
                CheckBoost();
                break;
            case State.Falling:
                // On landing, snapping to the start height and freezing Y hands position control
                // back to Bounce.
                if (transform.position.y <= _startingHeight) {
                    transform.position = new Vector3(transform.position.x, _startingHeight, transform.position.z);
                    _rigid.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
                    SetState(State.Surfing);
                } else {
                    CheckBoost();
                }
                break;
        }
    }

    private void CheckBoost() {
        if (Input.GetKeyDown(KeyCode.Return)) {
            // Each boost costs one coin and is refused while a boost is already active.
            if (!GameManager.Instance.isBoosting && _coins > 0) {
                _coins--;
                UpdateCoinText();
                GameManager.Instance.Boost();
            }
        }
    }

    private void UpdateCoinText() {
        coinText.text = "Coins: " + _coins;
    }
}
