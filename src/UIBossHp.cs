using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss life bar: a filled image and a "life/max" label.
/// </summary>
public class UIBossHp : MonoBehaviour
{
    [SerializeField] private Image fill;
    [SerializeField] private Text label;

    public void SetHp(int hp, int maxHp)
    {
        hp = Mathf.Max(0, hp);
        // An empty boss (max 0) shows an empty bar.
        fill.fillAmount = maxHp > 0 ? Mathf.Clamp01((float)hp / maxHp) : 0f;
        label.text = hp + "/" + maxHp;
    }
}
