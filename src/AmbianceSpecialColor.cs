/*
 * Assigns the controller's special material matching this object's id at Start, logging an error
 * instead when the id is not defined.
 */
using UnityEngine;

public class AmbianceSpecialColor : MonoBehaviour {

    [SerializeField]
    private string id;

    void Start()
    {
        Renderer renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            Material mat = AmbianceController.Instance.GetSpecialMat(id);
            // Returns early so the renderer keeps whatever material it already had.
            if (mat == null)
            {
                Debug.LogErrorFormat("AmbianceSpecialColor failed to find special material id {0}", id);
                return;
            }
            renderer.sharedMaterial =  mat;
        }
    }
}
