/*
 * Drives the fire-mode button's gauge, animation state and tutorial overlay from the core game's
 * state. Setup wires the click once, so that clicking starts fire mode and marks the tutorial as
 * seen. Refresh recomputes the gauge each time it is called. While fire is on, the gauge shows the
 * remaining machine-gun balls; otherwise it shows progress toward the unlock score.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine.UI;

public class FireModeButton: MonoBehaviour
{
    [SerializeField]
    private UIIncrementableGauge gauge;

    [SerializeField]
    private Animator anim;

    [SerializeField]
    private Button button;

    [SerializeField]
    private GameObject tuto;


    [SerializeField]
    private GameObject blockingTuto;
    
    public void Setup(AppController app)
    {
        // Adds a listener on every call, so Setup is meant to run once per button.
        button.onClick.AddListener(() =>
        {
            app.coreGame.StartFireMode();
            app.SetFireModeTutoSeen();
        });
    }
    public void Refresh(AppController appController)
    {
        var on = appController.coreGame.OnFire;
        var gaugeVal = (float)appController.coreGame.FireModeScore / (float) appController.coreGame.CurrentFireModeDef.fireModeUnlockScore;
        if (on)
        {
            // Show machine gun gauge
            gaugeVal = (float)appController.coreGame.MachineGunBallCount /
                       appController.coreGame.coreDef.machineGunBallCount;
        }
        else
        {
            gaugeVal = (float)appController.coreGame.FireModeScore / (float) appController.coreGame.CurrentFireModeDef.fireModeUnlockScore;
        }
        
        
        anim.SetBool("Fire", on);

        gauge.SetTargetValue(gaugeVal);

        // The ready state comes from the fraction, so a score of 60 against an unlock score of 60
        // gives 1.0 and counts as ready.
        var ready = gaugeVal >= 1f;
        anim.SetBool("Ready", ready);

        // Both tutorial objects show only when ready and not yet seen. After a click marks the
        // tutorial seen, the next Refresh hides them.
        bool showTuto = ready && !appController.WasFireModeTutoSeen();
        tuto.SetActive(showTuto);
        blockingTuto.SetActive(showTuto);
    }

    public void SetFireMode(bool fireMode)
    {

    }
}
