/*
 * Slides a group of hit targets up into place and reports when every one of them is dead. Setup
 * gathers the child HitTarget components and copies the entry duration from the core definition;
 * it must run before Activate or IsEnded, which use that array. Start records the placed position,
 * drops the group 20 units below it, and Update lerps it back up over entryDuration.
 */
using UnityEngine;

public class TargetsGroup : MonoBehaviour {

    float entryDuration = 0.5f;

    HitTarget[] targets;

    Vector3 startPos;
    Vector3 targetPos;

    float initTime;

    void Awake () {
        
    }
    
    // Use this for initialization
    void Start () {
        
        targetPos = transform.position;

        startPos = targetPos;
        startPos.y -= 20f;
        
        initTime = Time.time;

        transform.position = startPos;
    }

    public void Setup(CoreDef coreDef)
    {
        entryDuration = coreDef.groupEntryDuration;
        targets = GetComponentsInChildren<HitTarget>();
        foreach(HitTarget target in targets) {
            target.Setup(coreDef);
        }
    }

    public void Warmup()
    {
    }

    public void Activate()
    {
        foreach(HitTarget target in targets) {
            target.Activate();
        }
    }

    public bool IsEnded()
    {
        foreach(HitTarget target in targets) {
            if(!target.Dead)
                return false;
        }
        return true;
    }

    // Update is called once per frame
    public void Update () {
        
        if(initTime >= 0) {
            
            float delta = Time.time - initTime;
            if(delta < entryDuration) {
                // For example, 0.25 s into a 0.5 s entry gives t = 0.5, so the group sits halfway
                // up.
                float t = delta / entryDuration;
                transform.position = Vector3.Lerp(startPos, targetPos, t);
            }
            else {
                transform.position = targetPos;
                // A negative initTime marks the entry as done, so Update stops moving the
                // transform.
                initTime = -1;
            }
        }
    }
}
