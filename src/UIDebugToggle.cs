using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small button that opens the debug panel. The panel can force it hidden, for clean screens.
/// </summary>
public class UIDebugToggle : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private UIDebug debugPanel;

    private bool hidden;

    /// <summary>
    /// Force-hide flag: the button is hidden while it is true. UIDebug sets it to the inverse of
    /// its "toggle visible" switch.
    /// </summary>
    public bool forceHidden
    {
        get { return hidden; }
        set
        {
            hidden = value;
            button.gameObject.SetActive(!hidden);
        }
    }

    private void Awake()
    {
        button.onClick.AddListener(OpenDebugPanel);
    }

    private void OpenDebugPanel()
    {
        debugPanel.gameObject.SetActive(true);
    }
}
