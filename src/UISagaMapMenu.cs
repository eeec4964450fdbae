/*
 * Full-screen map menu. Setup passes the AppController to its map and challenge button. Each Show
 * rebuilds the map, tells the controller the map was shown, and reveals the challenge button only
 * when the challenge feature is active and available at the player's level.
 */
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;

public class UISagaMapMenu : UIMenu
{
    [SerializeField] private UISagaMap map = null;
    [SerializeField] private UIChallengeEventsButton challengeEventButton = null;

    public override void OnSetup()
    {
        base.OnSetup();
        map.Setup(appController);
        challengeEventButton.Setup(appController);
    }

    public override void Show()
    {
        base.Show();
        map.Refresh();
        DalmevanSauce.HideCrossPromo();
        appController.MapShown();

        bool challengeActive = appController.challengeEventsController.IsFeatureActiveAndAvailable(appController.GetPlayerLevel());
        challengeEventButton.gameObject.SetActive(challengeActive);
        if(challengeActive)
        {
            challengeEventButton.Refresh();
        }
    }
}
