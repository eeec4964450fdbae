/*
 * Defines two named skin records: balls use a color and texture, and targets use a gradient,
 * texture and emission texture.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ForcedBallSkin
{
    public string name;
    public Color ballsColor;
    public Texture ballsTexture;
}

[System.Serializable]
public class ForcedTargetSkin
{
    public string name;
    public Gradient colorGradient;
    public Texture texture;
    public Texture emissionTexture;
}
