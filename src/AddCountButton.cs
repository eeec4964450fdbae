using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for a rewarded video and adds videoAddBallCount balls only when playback is reported
/// complete.
/// </summary>
public class AddCountButton : MonoBehaviour
{
    [SerializeField]
    private Button button = null;
    protected AppController appController;

    public void Setup(AppController app)
    {
        appController = app;
        // Each call adds one more listener; repeated calls make one click run PlayVideoForBalls
        // several times.
        button.onClick.AddListener(PlayVideoForBalls);
    }

    void PlayVideoForBalls()
    {
        SdkManager.Instance.PlayVideoAd(delegate (bool completed)
        {
            if (completed)
            {
                appController.coreGame.AddBallCount();
            }
        });
    }
}
