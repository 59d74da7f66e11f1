/*
 * Spawns a coin after each random interval drawn from coinSpawnRange. Only Gameplay time counts
 * toward the interval; after a spawn the timer resets and the next interval is drawn.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour
{
    public GameObject coinPrefab;
    public Vector2 coinSpawnRange;
    public Vector2 coinHeightRange;

    private float _timer;
    private float _coinTime;

    void Awake()
    {
        SetCoinTime();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.state == GameManager.State.Gameplay)
        {
            _timer += Time.deltaTime;
            if (_timer >= _coinTime)
            {
                SpawnCoin();
                _timer = 0f;
                SetCoinTime();
            }
        }
    }

    private void SetCoinTime()
    {
        _coinTime = Random.Range(coinSpawnRange.x, coinSpawnRange.y);
    }

    private void SpawnCoin()
    {
        GameObject go = Instantiate(coinPrefab);
        // Coins appear at x = 11 at a random height within coinHeightRange, keeping the prefab's
        // own z.
        go.transform.position = new Vector3(11f, Random.Range(coinHeightRange.x, coinHeightRange.y), coinPrefab.transform.position.z);
    }
}
