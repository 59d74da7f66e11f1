/*
 * Moves an object left at speed, doubled while boosting, until MoveDown switches it to sinking at
 * the plain speed. At game over, every such object switches to sinking. The object destroys itself
 * once it passes the mirror of its starting x or falls below y = -15.
 */
using UnityEngine;

public class MoveRightToLeft : MonoBehaviour
{
    public enum State
    {
        MovingLeft,
        MovingDown,
    }
    public State state { get; protected set; }

    public float speed;

    private Transform _transform;
    private Renderer _rend;
    private bool _isDead;
    private float _startX;

    void Awake()
    {
        _transform = GetComponent<Transform>();
        _rend = GetComponent<Renderer>();
    }

    public void MoveDown()
    {
        state = State.MovingDown;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Read in Start rather than Awake, so the position a spawner sets right after Instantiate
        // is the one captured.
        _startX = _transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.state == GameManager.State.GameOver && state != State.MovingDown)
        {
            MoveDown();
        }

        if (state == State.MovingLeft)
        {
            _transform.Translate(Vector3.left * speed * (GameManager.Instance.isBoosting ? 2f : 1f) * Time.deltaTime);
        }

        if (state == State.MovingDown)
        {
            _transform.Translate(Vector3.down * speed * Time.deltaTime);
        }

        // For example, an object starting at x = 11 is destroyed once its x falls below -12.
        if (_transform.position.x < -_startX - 1f || _transform.position.y < -15f)
        {
            Destroy(gameObject);
        }
    }
}
