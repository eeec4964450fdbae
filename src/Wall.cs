using UnityEngine;

/// <summary>
/// Part of a boss drawn whole until the boss dies; its broken pieces are BrokenElem children.
/// </summary>
public class Wall : MonoBehaviour
{
    [SerializeField] private GameObject main;

    /// <summary>
    /// Hides the intact model, so only the pieces that Boss.Kill activates remain.
    /// </summary>
    public void HideMain()
    {
        main.SetActive(false);
    }
}
