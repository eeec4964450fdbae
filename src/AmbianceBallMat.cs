/*
 * Points this ball's renderer at one of the two ball materials that AmbianceController owns,
 * choosing by the extra flag, both at Start and whenever the flag is set again.
 */
using UnityEngine;

public class AmbianceBallMat : MonoBehaviour
{
    private MeshRenderer renderer;

    public bool extra;

    private void Awake()
    {
        renderer = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        AssignMat();
    }

    /// <summary>
    /// Works before Start as well, since Awake has already fetched the renderer.
    /// </summary>
    public void SetExtra(bool extra)
    {
        this.extra = extra;
        AssignMat();
    }

    /// <summary>
    /// Assigns the controller's material instance through sharedMaterial, so every renderer using
    /// it shows later color changes without being assigned again.
    /// </summary>
    private void AssignMat()
    {
        if (extra)
        {
            renderer.sharedMaterial = AmbianceController.Instance.ExtraBallMat;
        }
        else
        {
            renderer.sharedMaterial = AmbianceController.Instance.BallMat;
        }
    }

}
