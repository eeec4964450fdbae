// Stand-in for Vuforia's scene components (trackables, anchor, plane finder, content positioning, background plane).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        /// <summary>From no pose to fully tracked, in that order.</summary>
        public enum Status
        {
            NO_POSE,
            LIMITED,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED,
        }

        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            handlers.Add(handler);
        }

        /// <summary>Sets the tracking status and tells every handler when it changes.</summary>
        internal void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            if (previous == status)
            {
                return;
            }
            CurrentStatus = status;
            foreach (ITrackableEventHandler handler in handlers.ToArray())
            {
                handler.OnTrackableStateChanged(previous, status);
            }
        }
    }

    public class AnchorBehaviour : TrackableBehaviour
    {
    }

    public class BackgroundPlaneBehaviour : MonoBehaviour
    {
    }

    /// <summary>Where a screen ray met the ground plane.</summary>
    public class HitTestResult
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }

    [Serializable]
    public class HitTestEvent : UnityEvent<HitTestResult> { }

    [Serializable]
    public class ContentPlacedEvent : UnityEvent<GameObject> { }

    /// <summary>
    /// Finds the ground: a horizontal plane at this object's height, seen through the main camera
    /// once the camera has watched it for DetectionSeconds. A tap hit-tests, as Vuforia's anchor
    /// input listener does.
    /// </summary>
    public class PlaneFinderBehaviour : MonoBehaviour
    {
        private const float DetectionSeconds = 1f;

        public GameObject PlaneIndicator;
        public HitTestEvent OnInteractiveHitTest = new HitTestEvent();

        private float startTime;

        private void Awake()
        {
            startTime = Time.time;
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                PerformHitTest(Input.mousePosition);
            }
        }

        /// <summary>
        /// Casts the camera ray through the screen point; when it meets the plane, raises
        /// OnInteractiveHitTest with the point.
        /// </summary>
        public void PerformHitTest(Vector2 screenPosition)
        {
            Camera cam = Camera.main;
            if (cam == null || Time.time - startTime < DetectionSeconds)
            {
                Debug.Log("[Vuforia] hit test: no ground plane found yet");
                return;
            }
            Ray ray = cam.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0f));
            float height = transform.position.y;
            // A ray going up, or level, never reaches the ground below the camera.
            if (ray.direction.y >= 0f || ray.origin.y <= height)
            {
                return;
            }
            float distance = (ray.origin.y - height) / -ray.direction.y;
            HitTestResult hit = new HitTestResult();
            hit.Position = ray.GetPoint(distance);
            hit.Rotation = Quaternion.identity;
            OnInteractiveHitTest.Invoke(hit);
        }
    }

    /// <summary>Puts the anchor stage, with the content under it, where a hit test landed.</summary>
    public class ContentPositioningBehaviour : MonoBehaviour
    {
        public AnchorBehaviour AnchorStage;
        public ContentPlacedEvent OnContentPlaced = new ContentPlacedEvent();

        public void PositionContentAtPlaneAnchor(HitTestResult hit)
        {
            AnchorStage.transform.position = hit.Position;
            AnchorStage.transform.rotation = hit.Rotation;
            AnchorStage.gameObject.SetActive(true);
            AnchorStage.SetStatus(TrackableBehaviour.Status.TRACKED);
            OnContentPlaced.Invoke(AnchorStage.gameObject);
        }
    }
}
