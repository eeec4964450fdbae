/*
 * Mirrors an AR camera onto a follower camera: Setup records the follower's starting pose and
 * projection, Update copies the AR camera's scaled position, its rotation and its projection each
 * frame, and Stop restores them and disables the component.
 */
using UnityEngine;

public class ARCamFollower : MonoBehaviour
{

	[SerializeField] private Camera arCam;
	public float cameraScale = 1f;

	Transform follower;
	Camera followerCam;

	Matrix4x4 originalProjMatrix;
	Vector3 originialPos;

	public void Setup(Transform followingCamTransform, Camera followingCam)
	{
		follower = followingCamTransform;
		followerCam = followingCam;
		originialPos = followingCamTransform.transform.localPosition;
		originalProjMatrix = followingCam.projectionMatrix;
	}

	private void Update()
	{
		// Setup must run before the first Update. With cameraScale 2, an AR position of (2,0,4)
		// places the follower at (1,0,2).
		float scale = 1 / cameraScale;
		Vector3 pos = arCam.transform.position;
		follower.transform.localPosition = pos * scale;

		follower.transform.localRotation = arCam.transform.localRotation;

		followerCam.projectionMatrix = arCam.projectionMatrix;
	}

	public void Stop()
	{
		follower.transform.localPosition = originialPos;
		follower.transform.localRotation = Quaternion.identity;

		enabled = false;

		followerCam.projectionMatrix = originalProjMatrix;
	}
}
