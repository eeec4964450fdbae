/*
 * projMaxDistSqr holds 2500, the square of projMaxDist, set after it in declaration order.
 */
using UnityEngine;

public static class Constants
{
    public static readonly float projMaxDist = 50f;
    public static readonly float projMaxDistSqr = projMaxDist * projMaxDist;
}
