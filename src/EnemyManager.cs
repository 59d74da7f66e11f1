/*
 * Spawns a random enemy prefab after each random interval of Gameplay time. The interval range
 * shrinks after every draw, so spawns come faster over time. Each spawn plays the kraken sound
 * half a second later, through a coroutine run on this manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public List<Enemy> enemies;
    public Vector2 enemySpawnTimeRange;
    public AudioSource krakenAudio;
    public float speedUpRate;

    private float _timer;
    private float _enemySpawnTime;

    void Awake()
    {
        SetEnemySpawnTime();
    }

    private void SetEnemySpawnTime()
    {
        // The draw uses the current range, then shortens it. With (3, 5) and speedUpRate 0.2, the
        // next draw comes from (2.8, 4.8). Each bound stops at zero; once both reach zero, an
        // enemy spawns every Gameplay frame.
        _enemySpawnTime = Random.Range(enemySpawnTimeRange.x, enemySpawnTimeRange.y);
        enemySpawnTimeRange.x -= speedUpRate;
        enemySpawnTimeRange.y -= speedUpRate;

        if (enemySpawnTimeRange.x < 0)
        {
            enemySpawnTimeRange.x = 0f;
        }

        if (enemySpawnTimeRange.y < 0)
        {
            enemySpawnTimeRange.y = 0f;
        }
    }

    private void SpawnEnemy()
    {
        // Integer Random.Range excludes the upper bound, so the index is always a valid list
        // position; the clone is placed at that prefab's own spawnPosition.
        int index = Random.Range (0, enemies.Count);
        GameObject enemyInstance = Instantiate(enemies[index].gameObject);
        enemyInstance.GetComponent<Transform>().position = enemies[index].spawnPosition;
        StartCoroutine(DelayAudio());
    }

    IEnumerator DelayAudio()
    {
        yield return new WaitForSeconds(0.5f);
        krakenAudio.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.state == GameManager.State.Gameplay)
        {
            _timer += Time.deltaTime;
            if (_timer >= _enemySpawnTime)
            {
                _timer = 0f;
                SpawnEnemy();
                SetEnemySpawnTime();
            }
        }
    }
}
