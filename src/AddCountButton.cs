using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for a rewarded video and adds a ball only when playback is reported complete.
/// </summary>
public class AddCountButton : MonoBehaviour
{
    [SerializeField]
    private Button button = null;
    protected AppController appController;

    public void Setup(AppController app)
    {
        appController = app;
        // Each call adds one more listener; repeated calls make one click run Continue several
        // times.
        button.onClick.AddListener(Continue);
    }

    void Continue()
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
