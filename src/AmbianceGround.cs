/*
 * Gives this object's renderer the controller's shared ground material at Start, when it has one.
 */
using UnityEngine;

public class AmbianceGround : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Renderer renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.sharedMaterial = AmbianceController.Instance.GroundMat;
        }
    }

}
