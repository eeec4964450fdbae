/*
 * Treats the boss's child hit targets as one life pool and controls its breakable pieces. Setup
 * must run before MaxLife, CurrentLife or IsDefeated, because those read the array it fills. Kill
 * hides walls and releases every broken piece not yet activated.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
    [SerializeField] private ExplosionDef deathExplosion;

    private HitTarget[] subTargets;

    public int MaxLife
    {
        get
        {
            int total = 0;
            // Example: two sub-targets with hitCount 3 and 5 give MaxLife 8.
            for (int i = 0; i < subTargets.Length; i++)
            {
                total += subTargets[i].hitCount;
            }

            return total;
        }
    }

    public int CurrentLife
    {
        get
        {
            int total = 0;
            for (int i = 0; i < subTargets.Length; i++)
            {
                total += subTargets[i].RemainingHitCount;
            }

            return total;
        }
    }

    private void Start()
    {
        // The true argument includes inactive children, so pieces hidden here can still be found
        // again by Kill.
        BrokenElem[] subElems = GetComponentsInChildren<BrokenElem>(true);
        foreach (BrokenElem elem in subElems)
        {
            elem.OnStart();
        }
    }

    public void Setup()
    {
        // Without the include-inactive flag, only targets active at Setup time count toward life.
        subTargets = GetComponentsInChildren<HitTarget>();
    }

    public bool IsDefeated()
    {
        return CurrentLife <= 0;
    }

    public void Kill()
    {
        Wall[] walls = GetComponentsInChildren<Wall>();
        foreach(Wall wall in walls)
        {
            wall.HideMain();
        }

        BrokenElem[] subElems = GetComponentsInChildren<BrokenElem>(true);
        foreach(BrokenElem elem in subElems)
        {
            if(!elem.Activated)
            {
                elem.Activate();
            }
        }

        if(deathExplosion != null)
        {
            deathExplosion.ExplodeAt(transform.position, transform);
        }
    }
}
