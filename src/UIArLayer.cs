/*
 * Updates the AR overlay every frame from the AR director's state and forwards the AR toggle and
 * help buttons.
 */
using TORVEVIK.UnityToolkit.Localization;

using UnityEngine;
using UnityEngine.UI;

public class UIArLayer : MonoBehaviour
{
    [SerializeField]
    private AppController appController;

    [SerializeField]
    private GameObject arNotFound;

    [SerializeField]
    private GameObject arHelpButton;

    [SerializeField]
    private UIMenu arHelpPopup;
    
    private void Update()
    {
        // The not-found hint appears only during a started game while AR is on but not tracking.
        arNotFound.SetActive(appController.coreGame.CurrentState == CoreController.GameState.STARTED && appController.arDirector.IsArOn && !appController.arDirector.IsTracking);
        arHelpButton.SetActive(appController.arDirector.IsArOn);
    }

    public void ArHelp()
    {
        arHelpPopup.Show();
    }

    public void ToggleAr(bool on)
    {
        // ToggleAr flips the state, so it is called only when the requested state differs.
        if(on != appController.arDirector.IsArOn)
            appController.arDirector.ToggleAr();
    }
}
