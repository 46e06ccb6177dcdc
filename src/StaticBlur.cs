using UnityEngine;

/// <summary>
/// The blurred backdrop behind the shop.
/// </summary>
public class StaticBlur : MonoBehaviour
{
    /// <summary>
    /// The blur is a picture effect; nothing is drawn here, so there is nothing to blur.
    /// </summary>
    public void Blur()
    {
    }
}
