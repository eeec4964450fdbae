/*
 * Asset listing ambiances together with cohort names; nothing here reads either field.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AmbiancesDef", menuName = "ChambouleTout/New Ambiances Def")]
public class AmbiancesDef : ScriptableObject
{
    public List<AmbianceDef> ambiances;
    public List<string> abTestCohortOnly;
} 
