using UnityEngine;

/// <summary>
/// An animation asset that a shop table refers to.
/// </summary>
public class AnimationFile : ScriptableObject
{
}
