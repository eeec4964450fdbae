/*
 * Asset listing candidate Euler rotations and world positions for a Randomizer to choose from.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDef", menuName = "ChambouleTout/New Random Def")]
public class RandomDef : ScriptableObject
{
    [SerializeField]
    public Vector3[] possibleRotations;
    [SerializeField]
    public Vector3[] possiblePositions;
}
