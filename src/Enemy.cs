/*
 * Enemy that dies on any trigger contact. Dying works only once: it removes the collider so no
 * further triggers arrive, then switches MoveRightToLeft to sinking.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public enum State
    {
        Alive,
        Dead
    }

    public State state { get; protected set; }

    public Vector3 spawnPosition;

    public void Die()
    {
        if (state == State.Alive)
        {
            state = State.Dead;
            Destroy(GetComponent<BoxCollider2D>());
            GetComponent<MoveRightToLeft>().MoveDown();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        Die();
    }
}
