/*
 * Popup that shows a challenge type's localized title, description and icon, with a play button
 * that runs the caller's action.
 */
using TORVEVIK.UnityToolkit.Localization;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIChallengeEventsPopup : UIMenu
{
    [SerializeField]
    private LocalizedText title;
    [SerializeField]
    private LocalizedText description;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Button playButton;

    public void Show(AppController app, ChallengeDef challenge, UnityAction onClickPlay)
    {
        var def = app.metaDef.GetChallengeTypeDef(challenge.type);

        title.ChangeKey(def.titleLocKey);
        description.ChangeKey(def.descLocKey);

        icon.sprite = def.icon;

        // Listeners from earlier shows are removed so one click runs only the latest action.
        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(onClickPlay);

        Show();
    }
}
