using UnityEngine;
using UnityEngine.SceneManagement;

public class Title : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Any key starts the game.
        if (Input.anyKeyDown)
        {
            SceneManager.LoadScene("Game");
        }
    }
}
