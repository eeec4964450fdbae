using UnityEngine;

/// <summary>
/// Marker that MovingPlatforme.Activate searches for to find the Rigidbody to move.
/// </summary>
public class Platform : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
