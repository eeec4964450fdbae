/*
 * A hit target that, when hit, sets off an explosion at its position from the last physics step.
 * Other code can chain it with an optional delay.
 */
using TORVEVIK.UnityToolkit;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb : HitTarget
{
    [SerializeField] private ExplosionDef explosionDef;
    [SerializeField] private FX explosionFx;

    private Vector3 lastPos;

    private void FixedUpdate()
    {
        // Recorded every physics step so Explode uses the position from the last FixedUpdate, not
        // a later one.
        lastPos = transform.position;
    }

    protected override void Explode(bool hit)
    {
        base.Explode(hit);

        if (hit)
        {
            explosionDef.ExplodeAt(lastPos, transform);
        }
    }

    public void ChainTrigger(float delay)
    {
        // Already-dead bombs ignore chain triggers; a zero or negative delay explodes at once.
        if(!Dead)
        {
            if (delay <= 0)
            {
                Explode(true);
            }
            else
            {
                StartCoroutine(DelayExplode(delay));
            }
        }
    }

    private IEnumerator DelayExplode(float delay)
    {
        yield return new WaitForSeconds(delay);
        Explode(true);
    }

    protected override void UpdateMaterial()
    {
        // nothing to do here.
    }
}
