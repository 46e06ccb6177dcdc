/// <summary>
/// Opens and closes the "Location" scene and keeps the location and world map controllers.
/// </summary>
public interface ILocationLoader
{
    void LoadLocation(int location);

    /// <summary>
    /// -1 returns the map to the location that was last opened.
    /// </summary>
    void CloseLocation(int locationTo = -1);

    void SetLocationController(LocationController controller);
    void SetMapController(MapController controller);
    LocationController GetLocationController();
    MapController GetMapController();
    int GetLocationId();
}
