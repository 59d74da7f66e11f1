/*
 * Spawns a big wave prefab at a fixed position with a uniform x/y scale clamped to scaleRange, and
 * plays the wave sound. Awake sets the static Instance so WaveMeter can call it.
 */
using UnityEngine;

public class BigWaveManager : MonoBehaviour
{
    public static BigWaveManager Instance;
    public GameObject bigWavePrefab;
    public Vector3 spawnPosition;
    public Vector2 scaleRange;
    public AudioSource waveAudio;

    void Awake()
    {
        Instance = this;
    }

    public void SpawnBigWave(float scale)
    {
        // With a range of (0.5, 2), a meter value of 0.2 becomes a scale of 0.5.
        scale = Mathf.Clamp(scale, scaleRange.x, scaleRange.y);
        GameObject go = Instantiate(bigWavePrefab);
        go.transform.position = spawnPosition;
        go.transform.localScale = new Vector3(scale, scale, 1f);
        waveAudio.Play();
    }

    void Update()
    {
        
    }
}
