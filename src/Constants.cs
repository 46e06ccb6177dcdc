using UnityEngine;

/// <summary>
/// Shared vectors and rotations.
/// </summary>
public static class Constants
{
    public static readonly Vector3 VectorZero = Vector3.zero;
    public static readonly Vector3 VectorOne = Vector3.one;
    public static readonly Vector3 Down = Vector3.down;

    public static readonly Quaternion IdentityQuaternion = Quaternion.identity;

    /// <summary>
    /// Turns a sprite to face the other way.
    /// </summary>
    public static readonly Quaternion FlipSpriteQuaternion = Quaternion.Euler(0, 180, 0);
}
