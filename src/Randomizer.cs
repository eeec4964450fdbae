/*
 * On Awake, picks one rotation and one position at random from a RandomDef and applies them to
 * this object; each can also be rerolled from the editor context menu.
 */
using UnityEngine;

public class Randomizer : MonoBehaviour {

    [SerializeField]
    RandomDef def;

    void Awake()
    {
        ApplyRandomAll();
    }

    [ContextMenu("RANDOM ROTATION")]
    void ApplyRandomRotation()
    {
        // With no def or an empty list, the transform keeps its current rotation.
        if(def != null && def.possibleRotations.Length > 0)
        {
            Vector3 rot = def.possibleRotations[Random.Range(0, def.possibleRotations.Length)];
            // Entries are Euler angles in degrees and replace the world rotation.
            transform.rotation = Quaternion.Euler(rot);
        }
    }

    [ContextMenu("RANDOM POSITION")]
    void ApplyRandomPosition()
    {
        if (def != null && def.possiblePositions.Length > 0)
        {
            Vector3 pos = def.possiblePositions[Random.Range(0, def.possiblePositions.Length)];
            // Sets the world position, ignoring any parent offset.
            transform.position = pos;
        }
    }

    [ContextMenu("RANDOM ALL")]
    void ApplyRandomAll()
    {
        ApplyRandomRotation();
        ApplyRandomPosition();
    }
}
