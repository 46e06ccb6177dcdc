/*
 * Loads every Location and MapType asset from Resources, indexing them by ID, then loads each
 * location's background and chest shadow sprites on demand for a chosen map type. Initialize must
 * run before anything else. GetLocation records the requested ID, and the two sprite getters
 * return that location's cached sprites, so GetLocation must be called before them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceLoader : IResourceLoader
{
	private Dictionary<int, string> _locationNames = new Dictionary<int, string>();
	private Dictionary<int, string> _mapTypeNames = new Dictionary<int, string>();
	private MapType[] _mapTypes = null;

	private Dictionary<int, Location> _locations = new Dictionary<int, Location>();
	
	/// <summary>
	/// Per-location cache entry. Initialized is false by default, so the first request loads the
	/// sprites.
	/// </summary>
	private struct LocationContent
	{
		public int MapType;
		public bool Initialized;
		public Sprite Background;
		public Sprite ChestHole;
	}
	
	private LocationContent[] _contentCache = null;
	private int _locationID = 0;
	
	void IResourceLoader.Initialize ()
	{
		Location [] locations = Resources.LoadAll<Location> ("Locations");
		if (locations.Length == 0) {
			Debug.LogError ("No Locations");
		} else 
		{
			// GetLocation indexes this array by LocationID, so IDs must run from 0 to the number
			// of locations minus one. Dictionary.Add throws on a duplicate ID.
			_contentCache = new LocationContent[locations.Length];
			for(int i = 0; i < locations.Length; i++)
			{
				_locations.Add (locations [i].LocationID, locations[i]);
				_locationNames.Add (locations[i].LocationID, locations[i].NameEng);
			}
		}
		
		_mapTypes = Resources.LoadAll<MapType>("Map/Types");
		if(_mapTypes.Length == 0)
		{
			Debug.LogError ("No Map Types");
		} else 
		{
			for(int i = 0; i < _mapTypes.Length; i++)
			{
				_mapTypeNames.Add (_mapTypes[i].ID, _mapTypes[i].Name);
			}
		}
	}
	
	Location IResourceLoader.GetLocation (int id, int mapType)
	{
		_locationID = id;
		// Sprites reload only on first use or when the map type changes. The path joins the
		// location name and map-type name, as in "Locations/{name}/{type}/Background".
		if(!_contentCache[id].Initialized || _contentCache[id].MapType != mapType)
		{
			_contentCache[id].ChestHole = Resources.Load<Sprite> (string.Format("Locations/{0}/{1}/chest shadow", _locationNames[id], _mapTypeNames[mapType]));
			_contentCache[id].Background = Resources.Load<Sprite> (string.Format("Locations/{0}/{1}/Background", _locationNames[id], _mapTypeNames[mapType]));
			_contentCache[id].Initialized = true;
			_contentCache[id].MapType = mapType;
		}
		return _locations [id];
	}

	Sprite IResourceLoader.GetBackgroundSprite ()
	{
		// Returns the sprite of the location last passed to GetLocation.
		return _contentCache [_locationID].Background;
	}
	
	Sprite IResourceLoader.GetChestShadowSprite ()
	{
		return _contentCache [_locationID].ChestHole;
	}
}
