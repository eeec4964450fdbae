/*
 * Holds one set of fire-mode score thresholds; FireModeButton divides FireModeScore by
 * fireModeUnlockScore.
 */
using UnityEngine;

[System.Serializable]
public class FireModeDef
{
    public int fireModeUnlockScore;
    public int fireModeExtraBallScore;
    public int fireModeTargetScore;
}
