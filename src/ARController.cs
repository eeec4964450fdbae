/*
 * Runs one Vuforia ground-plane AR session. ARDirector creates it, calls Setup to get the core
 * controller and follow camera, then InitAR. InitAR moves the plane indicator onto the "AR" layer,
 * stops the core camera clearing, shows the emulator ground plane and fires a hit test at the
 * screen centre. Once OnContentPlaced runs, hit tests stop and the camera follower turns on.
 * StopAr undoes the camera, emulator and ambiance changes.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit;
using Vuforia;

public class ARController : MonoBehaviour, ITrackableEventHandler
{
    public bool Placed { get; private set; }

    [SerializeField] private Camera arCam;
    [SerializeField] private ContentPositioningBehaviour contentPos;
    [SerializeField] private PlaneFinderBehaviour planeFinder;
    [SerializeField] private ARCamFollower camFollower;
    [SerializeField] private AnchorBehaviour anchor;

    [SerializeField] private AmbianceDef arAmbiance;

    private bool started;
    /// <summary>
    /// Looked up by name on first use and cached. Because Unity null checks treat a destroyed
    /// object as null, a destroyed cached plane triggers a new lookup.
    /// </summary>
    private GameObject EmulatorGroundPlane
    {
        get
        {
            if (_emulatorGroundPlane == null)
            {
                _emulatorGroundPlane = GameObject.Find("Emulator Ground Plane");
            }
            return _emulatorGroundPlane;
        }
    }

    private CoreController core;
    private GameObject _emulatorGroundPlane;
    private BackgroundPlaneBehaviour bgPlane;
    private int arLayer;

    /// <summary>
    /// True for LIMITED and any status the Vuforia enum orders after it.
    /// </summary>
    public bool IsTracking { get { return anchor.CurrentStatus >= TrackableBehaviour.Status.LIMITED; } }

    public FusionProviderType GetProvider()
    {
        return VuforiaRuntimeUtilities.GetActiveFusionProvider();
    }

    public TrackableBehaviour.Status GetPlaneTrackingStatus()
    {
        return anchor.CurrentStatus;
    }

    private void Awake()
    {
        arLayer = LayerMask.NameToLayer("AR");
        camFollower.enabled = false;
        // Registering here means the anchor reports state changes to this instance from creation
        // onward.
        anchor.RegisterTrackableEventHandler(this);
    }
    public  void Setup(CoreController core, Transform followingCamTransform, Camera followingCam)
    {
        this.core = core;
        camFollower.Setup(followingCamTransform, followingCam);
    }

    [ContextMenu("INIT")]
    public void InitAR()
    {
        if (planeFinder.PlaneIndicator != null)
        {
            planeFinder.PlaneIndicator.layer = arLayer;
            foreach (Transform child in planeFinder.PlaneIndicator.transform)
            {
                child.gameObject.layer = arLayer;
            }
        }

        // With no clearing, the core camera renders over whatever is already in the frame; StopAr
        // restores Skybox.
        core.cam.clearFlags = CameraClearFlags.Nothing;

        Placed = false;
        started = true;

        if (EmulatorGroundPlane != null)
        {
            EmulatorGroundPlane.SetActive(true);
        }

        UniqueInstance<AmbianceController>.Instance.SetAr(true);

        // An immediate hit test at the screen centre tries to place content without waiting for
        // user input.
        HitTest(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
    }

    /// <summary>
    /// Polled from Update because the background plane under arCam may not exist yet at InitAR;
    /// once found it is cached and not searched for again.
    /// </summary>
    private void TrySetupBgPlane()
    {
        if (started && bgPlane == null)
        {
            bgPlane = arCam.GetComponentInChildren<BackgroundPlaneBehaviour>();
            if (bgPlane != null)
            {
                bgPlane.gameObject.layer = arLayer;
            }
        }
    }

    private void Update()
    {
        TrySetupBgPlane();
    }

    public void StopAr()
    {
        core.cam.clearFlags = CameraClearFlags.Skybox;
        Placed = false;
        started = false;
        camFollower.Stop();

        if (EmulatorGroundPlane != null)
        {
            EmulatorGroundPlane.SetActive(false);
        }

        UniqueInstance<AmbianceController>.Instance.SetAr(false);
    }

    public void HitTest(Vector2 hitPos)
    {
        // After content is placed, further hit tests are ignored until a new InitAR resets Placed.
        if (started && !Placed)
        {
            planeFinder.PerformHitTest(hitPos);
        }
    }

    public void OnContentPlaced(GameObject go)
    {
        Placed = true;
        camFollower.enabled = true;

        if (EmulatorGroundPlane != null)
        {
            EmulatorGroundPlane.SetActive(false);
        }
    }

    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
    }
}
