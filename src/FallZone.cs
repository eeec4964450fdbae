/*
 * Has no behavior of its own, since its Start and Update are empty.
 */
using UnityEngine;

public class FallZone : MonoBehaviour
{
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
