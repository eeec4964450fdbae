/*
 * Turns the left mouse button into aiming and throwing along the camera ray through the cursor. A
 * press that the UI does not block both aims and throws, holding keeps aiming, and a hold that
 * began over the UI never aims.
 */
using TORVEVIK.UnityToolkit;

using UnityEngine;

public class InputController : MonoBehaviour
{
    [SerializeField]
    private CoreController core;

    bool downValid;

    private void Update()
    {
        if (Input.GetMouseButtonDown (0) && !UIUtils.IsInputBlocked (Input.mousePosition))
        {
            var ray =  Camera.main.ScreenPointToRay(Input.mousePosition);

            core.Aim(ray.direction);
            core.Throw(ray.direction);
            downValid = true;
        }
        else if (Input.GetMouseButton (0) && downValid)
        {
            var ray =  Camera.main.ScreenPointToRay(Input.mousePosition);
            core.Aim(ray.direction);
        }
        else if (Input.GetMouseButtonUp (0))
        {
            downValid = false;
        }
    }
}
