/*
 * Yes/no popup that stores the caller's confirm and cancel actions and hides itself after running
 * either one. The back action counts as cancel and reports itself handled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIConfirmPopup : UIMenu
{
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Button cancelButton;

    public UnityAction OnConfirmCallback;
    public UnityAction OnCancelCallback;

    private void Awake()
    {
        // Buttons are wired once, so Show only swaps the stored callbacks.
        confirmButton.onClick.AddListener(OnConfirm);
        cancelButton.onClick.AddListener(OnCancel);
    }

    public void Show(UnityAction confirm, UnityAction cancel)
    {
        OnConfirmCallback = confirm;
        OnCancelCallback = cancel;

        Show();
    }

    private void OnConfirm()
    {
        // A null callback is allowed; the popup still hides.
        if(OnConfirmCallback != null)
            OnConfirmCallback();

        Hide();
    }

    private void OnCancel()
    {
        if(OnCancelCallback != null)
            OnCancelCallback();

        Hide();
    }

    public override bool OnBack()
    {
        OnCancel();
        return true;
    }
}
