using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class STARTGAME : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        StartCoroutine(StartGame());
    }

    private IEnumerator StartGame()
    {
        yield return new WaitForSeconds(9.333f);
        // Loads by build index, so the main scene must stay at index 1.
        SceneManager.LoadScene(1);
    }
}
