/*
 * Loads and unloads the additive Location scene and keeps the map and location controllers that
 * those scenes register. _loaded blocks a second load until CloseLocation runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocationLoader : ILocationLoader
{
	private int _locationID;

	private LocationController _locationControllerInstance;

	private MapController _mapControllerInstance;

	private bool _loaded;

	public void LoadLocation(int location)
	{
		if (_loaded)
		{
			return;
		}
		// Until the comic is marked seen, the Comic scene loads instead and _loaded stays false,
		// so a later call can still load the location.
		if (PlayerPrefs.GetInt("Comic Seen", 0) == 0)
		{
			SceneManager.LoadScene("Comic", LoadSceneMode.Additive);
			return;
		}
		else
		{
			_locationID = location;
			_locationControllerInstance = null;
			SceneManager.LoadSceneAsync("Location", LoadSceneMode.Additive);
		}

		_loaded = true;
	}

	public void CloseLocation(int locationTo = -1)
	{
		// -1 returns to the location that was loaded, and SetMapController must have run before
		// this call.
		if (locationTo == -1)
		{
			locationTo = _locationID;
		}
		ServiceLocator.Instance.AdsController.ShowAd();
		_mapControllerInstance.SelectLocation(false, locationTo);
		SceneManager.UnloadSceneAsync("Location");
		_loaded = false;
	}

	public void SetLocationController(LocationController controller)
	{
		_locationControllerInstance = controller;
	}

	public void SetMapController(MapController controller)
	{
		_mapControllerInstance = controller;
	}

	public LocationController GetLocationController()
	{
		return _locationControllerInstance;
	}

	public MapController GetMapController()
	{
		return _mapControllerInstance;
	}

	public int GetLocationId()
	{
		return _locationID;
	}
}
