/*
 * Gives this object's MeshRenderer the controller's cannon material once at Start, and skips
 * objects without one.
 */
using UnityEngine;

public class AmbianceCanon : MonoBehaviour {

    // Use this for initialization
    void Start () {
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            renderer.sharedMaterial = AmbianceController.Instance.CanonMat;
        }
    }
	
}
