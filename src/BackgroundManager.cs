/*
 * Scrolls two background wave sprites left during Gameplay, at double speed while boosting.
 * Whichever sprite has scrolled far enough left is moved to sit just right of the other, so the
 * pair tiles endlessly. The first wave's starting x is the left edge for that test.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager : MonoBehaviour
{
    public float waveSpeed;
    public GameObject wave1;
    public GameObject wave2;

    private float _offset;

    // Start is called before the first frame update
    void Start()
    {
        // Left edge reference: if wave1 starts at x = -5 and is 20 wide, it is recycled once its x
        // drops below -25, because x + 20 - (-5) < 0.
        _offset = wave1.transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.state == GameManager.State.Gameplay)
        {
            Vector3 movement = Vector3.left * waveSpeed * (GameManager.Instance.isBoosting ? 2f : 1f) * Time.deltaTime;
            wave1.transform.Translate(movement);
            wave2.transform.Translate(movement);

            CheckWave(wave1, wave2);
            CheckWave(wave2, wave1);
        }
    }

    void CheckWave(GameObject waveA, GameObject waveB)
    {
        if (waveA.transform.position.x + waveA.GetComponent<SpriteRenderer>().sprite.bounds.size.x - _offset < 0f)
        {
            waveA.transform.position = new Vector3(waveB.transform.position.x + waveB.GetComponent<SpriteRenderer>().sprite.bounds.size.x, waveA.transform.position.y, waveA.transform.position.z);
        }
    }
}
