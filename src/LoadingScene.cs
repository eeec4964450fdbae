/*
 * Loads the scene named MainScene 2.5 seconds after Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    void Start()
    {
      Invoke("SwitchToMainScene", 2.5f);
    }

    void SwitchToMainScene()
    {
      SceneManager.LoadScene("MainScene");
    }
}
