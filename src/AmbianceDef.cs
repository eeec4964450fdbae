/*
 * Holds one ambiance as an asset: the default cannon skin, the target gradient, the colors for the
 * scene surfaces, sky and lights, the special material colors, the decoration prefabs and an
 * optional boss variant, all applied by AmbianceController.SetAmbiance.
 */
using System.Collections.Generic;
using UnityEngine;

// fichier def des couleurs des objets en fonction de l'ambiance, default est dans l'ambiance controller

[CreateAssetMenu(fileName = "AmbianceDef", menuName = "ChambouleTout/New Ambiance Def")]
public class AmbianceDef : ScriptableObject
{
    public CanonSkinDef defaultCanonSkin;

    public Gradient targetsColorGradient;
    public Color glassTargetsColor;
    public Color groundColor;
    public Color wallColor;
    public Color horizonColor;

    [Header("Lighting")]
    public Color dirLightColor;
    public Color ambiantColor;

    [Header("Skybox")]
    public Color skyColor1;
    public Color skyColor2;
    public Color skyColor3;

    [Header("Special Color")]
    public List<SpecialColorDef> specialColors;

    [Header("Prefabs")]
    public List<Transform> prefabs;

    /// <summary>
    /// Applied when a big boss section starts; it must be set on any ambiance that can precede one.
    /// </summary>
    [Space]
    public AmbianceDef bossVariant;

    /// <summary>
    /// Editor context action that previews this ambiance on the running controller.
    /// </summary>
    [ContextMenu("Try")]
    void Try()
    {
        AmbianceController.Instance.TryAmbiance(this);
    }
}
