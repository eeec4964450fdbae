/*
 * Throws a number of pooled currency objects out of this transform in a timed burst. Spawn starts
 * a coroutine that waits initDelay, then for each item places it at a random local offset, tilts
 * the forward direction at random, launches it at a random speed between minSpeed and maxSpeed,
 * and waits spawnDelay. A burst of 4 with initDelay 0.5 and spawnDelay 0.1 spans about 0.9
 * seconds. Like any coroutine, it stops if this object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine;

public class CurrencySpawner : MonoBehaviour
{
    [SerializeField]
    private float minSpeed;

    [SerializeField]
    private float maxSpeed;

    [SerializeField]
    private float initDelay;

    [SerializeField]
    private float spawnDelay;

    [SerializeField]
    private Vector3 randomDeltaMax;
    
    [SerializeField]
    private Vector3 randomAddRotMax;
    
    public void Spawn(CoreDef coreDef, int count)
    {
      
        StartCoroutine(SpawnRoutine(coreDef, count));
        
    }

    IEnumerator SpawnRoutine(CoreDef def, int count)
    {
        yield return new WaitForSeconds(initDelay);
        // A count of 0 or less spawns nothing, though the initial delay still passes.
        for (int i = 0; i < count; i++)
        {
            var curr = PoolsManager.InstantiatePrefab(def.currencyPrefab, transform);
            // Each axis offset lies within plus or minus its randomDeltaMax component, so (0.5, 0,
            // 0) spreads items only along local x.
            curr.transform.localPosition = new Vector3(
                Random.Range(-randomDeltaMax.x, randomDeltaMax.x),
                Random.Range(-randomDeltaMax.y, randomDeltaMax.y),
                Random.Range(-randomDeltaMax.z, randomDeltaMax.z));

            // The pooled object is activated explicitly before it is launched.
            curr.gameObject.SetActive(true);

            var direction = transform.forward;
            // Random Euler tilt of the forward direction. randomAddRotMax (10, 0, 0) yields pitch
            // only, up to 10 degrees.
            direction = Quaternion.Euler(
                    Random.Range(-randomAddRotMax.x, randomAddRotMax.x),
                    Random.Range(-randomAddRotMax.y, randomAddRotMax.y),
                    Random.Range(-randomAddRotMax.z, randomAddRotMax.z)) * direction;
            
            curr.Spawn(direction, Random.Range(minSpeed, maxSpeed));
            yield return new WaitForSeconds(spawnDelay);
        }
    }
}
