/*
 * Starts and stops AR by creating and destroying an ARController from a prefab. On Android the
 * camera permission is checked first, and if it is missing it is requested. Init then runs at the
 * end of the frame once the permission is granted. IsArOn is simply whether a controller instance
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ARDirector : MonoBehaviour
{
    [SerializeField] private ARController controllerPrefab;
    [SerializeField] private CoreController core;
    public ARController controller;

    [SerializeField] private Transform followingCamTransform;
    [SerializeField] private Camera followingCam;
    
    public bool IsArOn { get { return controller != null; } }
    /// <summary>
    /// Stays true once content is placed, even if the anchor has lost tracking.
    /// </summary>
    public bool IsTracking { get { return IsArOn && (controller.IsTracking || controller.Placed); } }

    private const string CAMERA_PERMISSION = "android.permission.CAMERA";

    public void ToggleAr()
    {
        if(controller != null)
        {
            StopAr();
        }
        else
        {
            StartAr();
        }
    }

    public void StartAr()
    {
        Debug.Log("StartAr");
        if (controller != null)
        {
            // Starting while a session is running tears the old controller down first, so at most
            // one exists.
            StopAr();
        }

        if(CheckPermissions())
        {
            Init();
        }
        else
        {
            AndroidPermissionsManager.RequestPermission(new [] 
            {
                CAMERA_PERMISSION
            }, new AndroidPermissionCallback( grantedPerm => 
            {
                // Init is deferred to a coroutine rather than run inside the permission callback.
                StartCoroutine(InitNextFrame());
            }, deniedPerm =>
            {
                Debug.Log("Permission denied by user");
            }, permPostRefuse =>
            {
                Debug.Log("Permission denied by user, don't ask again");
            }));
        }
    }

    private IEnumerator InitNextFrame()
    {
        yield return new WaitForEndOfFrame();
        Init();
    }

    private void Init()
    {
        Debug.Log("Init AR");
        // The controller's Awake runs during Instantiate, before Setup, so Awake must not rely on
        // core.
        controller = Instantiate(controllerPrefab);
        if (Vuforia.VuforiaRuntime.Instance.InitializationState == Vuforia.VuforiaRuntime.InitState.NOT_INITIALIZED)
        {
            Debug.Log("InitVuforia");
            Vuforia.VuforiaRuntime.Instance.InitVuforia();
        }

        // Setup must come before InitAR, which reads core.cam.
        controller.Setup(core, followingCamTransform, followingCam);
        controller.InitAR();
    }

    private bool CheckPermissions()
    {
        if (Application.platform != RuntimePlatform.Android)
            return true;
        return AndroidPermissionsManager.IsPermissionGranted(CAMERA_PERMISSION);
    }

    public void StopAr()
    {
        // Requires a live controller; calling this with none throws a NullReferenceException.
        controller.StopAr();
        Destroy(controller.gameObject);
        controller = null;
    }
}
