/*
 * Plays the intro movie full screen, cancellable by input, then loads Bootstrap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    void Start()
    {
        Handheld.PlayFullScreenMovie("SyvaliaIntro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        SceneManager.LoadScene("Bootstrap");
    }
}
