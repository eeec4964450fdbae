/*
 * Plays sound effects with per-FX audio clips swapped in when a creative app definition is
 * present. Overrides are stored per FX asset. TryPlayReplacedFx plays a temporary copy that
 * carries the new clip, or plays the FX as it is.
 */
using System.Collections.Generic;
using TORVEVIK.UnityToolkit;
using UnityEngine;

public class CreativeAppController : UniqueInstance<CreativeAppController>
{
    [SerializeField]
    private AppController app;
    
    public bool Available => app.metaDef.creativeAppDef != null;
    public CreativeAppDef Def => app.metaDef.creativeAppDef;

    Dictionary<FX, AudioClip> sfxOverrides = new Dictionary<FX, AudioClip>();
    
    public void SetSfxOverride(FX fx, AudioClip clip)
    {
        // A null clip removes any override for that FX instead of storing null.
        if (clip == null)
        {
            sfxOverrides.Remove(fx);
            return;
        }

        sfxOverrides[fx] = clip;
    }

    public void TryPlayReplacedFx(FX fx, Transform spawnerObj = null, Transform otherParent = null)
    {
        if (fx == null)
            return;
        // An override is used only while Available is true and the FX has a sound component, so
        // stored overrides do nothing without a creative app definition.
        if (Available && fx.soundFx != null && sfxOverrides.TryGetValue(fx, out var audioClip))
        {
            // Instance
            var inst = Instantiate(fx);
            inst.soundFx.clip = audioClip;
            
            FX.TryPlayInstance(inst, spawnerObj, otherParent);
            Destroy(inst.gameObject);
        }
        else
        {
            FX.TryPlayInstance(fx, spawnerObj, otherParent);
        }
    }
}
