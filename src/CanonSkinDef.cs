/*
 * Asset holding a canon prefab plus colours and textures for the canon and its balls.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;

[CreateAssetMenu(fileName = "CanonSkinDef", menuName = "ChambouleTout/New Canon Skin Def")]
public class CanonSkinDef : SkinBase
{
    [Space]
    public Canon prefab;

    [Space]
    public Color canonColor;
    public Texture canonTexture;

    [Space]
    public Color ballsColor;
    public Texture ballsTexture;

    [ContextMenu("Try")]
    private void Try()
    {
        // The Try menu applies this skin to the first CoreController found in the scene.
        FindObjectOfType<CoreController>().SetCanonPrefab(prefab);
        UniqueInstance<AmbianceController>.Instance.ForceCanonSkin(this);
    }
}
