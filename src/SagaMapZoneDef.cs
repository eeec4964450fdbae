/*
 * Serializable data pairing a zone's level count with its prefab and ambiance skin.
 */
using System;
using UnityEngine;

[Serializable]
public class SagaMapZoneDef
{
    public int levelCount;
    public UISagaMapZone prefab;
    public AmbianceSkinDef ambianceSkin;
}
