/*
 * On Start, passes hitCount to the first HitTarget found on this object or its children, and does
 * nothing if none exists.
 */
using UnityEngine;

public class HitCountOverride : MonoBehaviour
{
    [SerializeField]
    public int hitCount = 1;
    public void Start()
    {
        var target = GetComponentInChildren<HitTarget>();
        if (target != null)
        {
            target.OverrideHitCount(hitCount);
        }
    }
}
