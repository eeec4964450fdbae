using UnityEngine;

/// <summary>
/// Awake turns this off in play mode, so Update runs only in the editor and the children stay
/// hidden only there.
/// </summary>
[ExecuteInEditMode]
public class MoPubNativeAdsToggler : MonoBehaviour
{
    void Awake()
    {
        if (Application.isPlaying)
        {
            enabled = false;
        }
    }

    void Update()
    {
        // Hide MoPub "Native Ads" GameObject, cause it's a usefull
        // visual marker in dev mode, but actually disturb gameplay in real
        // game when it's active, cause the mopubAdInView component should be
        // active in game !
        gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
