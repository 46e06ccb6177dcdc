using UnityEngine;

/// <summary>
/// The location assets, loaded from Resources.
/// </summary>
public interface IResourceLoader
{
    void Initialize();

    /// <summary>
    /// Also loads the location's sprites for the map type, which the sprite getters return.
    /// </summary>
    Location GetLocation(int id, int mapType = 0);

    Sprite GetBackgroundSprite();
    Sprite GetChestShadowSprite();
}
