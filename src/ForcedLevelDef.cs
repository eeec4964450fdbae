/*
 * Wraps a serializable list of Section references for a level.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public  class ForcedLevelDef
{
    public List<Section> forcedSections;
}
