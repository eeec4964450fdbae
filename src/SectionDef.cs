/*
 * Asset naming a section prefab with a minimum and maximum number of target hits.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDef", menuName = "ChambouleTout/New Level Def")]
public class SectionDef : ScriptableObject
{
    public Section levelPrefab;
    public int targetHitsMin;
    public int targetHitsMax;
}
