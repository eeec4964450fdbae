/*
 * Serializable pairing of an id with a color and a texture.
 */
using System;
using UnityEngine;

[Serializable]
public class SpecialColorDef
{
    public string id;
    public Color color;
    public Texture texture;
}
