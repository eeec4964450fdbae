/*
 * Renders the Image with its own material copy whose stencil test passes where the stencil value
 * differs, shifted by renderQueueAdd.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image
{
    [SerializeField]
    public int renderQueueAdd;

    public override Material materialForRendering { get { return mat; } }

    private Material mat;

    protected override void Awake()
    {
        base.Awake();
        mat = new Material(base.materialForRendering);
        mat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
        mat.renderQueue += renderQueueAdd;
    }
}
