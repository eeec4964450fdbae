/*
 * A breakable piece that sits frozen until Activate. Activate makes it visible and physical,
 * shrinks it to nothing over two seconds and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrokenElem : MonoBehaviour
{
    [SerializeField] private bool startVisible;
    [SerializeField] private bool removeCollider;

    public bool Activated { get; private set; }

    private Rigidbody body;

    private void Awake()
    {
        Activated = false;
        body = GetComponent<Rigidbody>();
        // Kinematic until Activate, so the piece does not fall or react to physics before it
        // breaks.
        body.isKinematic = true;
    }

    public void OnStart()
    {
        if(!startVisible)
        {
            gameObject.SetActive(false);
        }
    }

    public void Activate()
    {
        Activated = true;
        gameObject.SetActive(true);
        body.isKinematic = false;

        Collider[] cols = GetComponentsInChildren<Collider>();
        foreach(Collider col in cols)
        {
            // With removeCollider set, the falling piece no longer collides with anything.
            col.enabled = !removeCollider;
        }

        StartCoroutine(Destroy());
    }

    private IEnumerator Destroy()
    {
        float totalDuration = 2f;
        float duration = totalDuration;
        Vector3 initScale = transform.localScale;
        while (duration > 0)
        {
            // Scale falls linearly; 0.5 s into the 2 s run, t is 0.75 and scale is 75% of the
            // start.
            float t = duration / totalDuration;
            transform.localScale = t * initScale;

            yield return new WaitForEndOfFrame();
            duration -= Time.deltaTime;
        }

        // This call takes an argument, so it resolves to Object.Destroy rather than this
        // parameterless coroutine.
        Destroy(gameObject);
        yield return null;
    }
}
