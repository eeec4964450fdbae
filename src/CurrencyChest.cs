/*
 * Plays the chest's open animation once the targets group it belongs to has ended.
 */
using UnityEngine;

public class CurrencyChest : MonoBehaviour
{
    TargetsGroup group;
    [SerializeField] private Animator animator;

    private bool opened;
    
	void Start () 
	{
		// The TargetsGroup is looked up once, in the object itself or its parents. Update needs it
		// to exist.
		group = GetComponentInParent<TargetsGroup>();
	}

	void Update () 
	{
		if (group.IsEnded() && !opened)
		{
			animator.SetTrigger("Open");
			// The flag makes the "Open" trigger fire only once, even though IsEnded stays true in
			// later frames.
			opened = true;
		}
	}
}
