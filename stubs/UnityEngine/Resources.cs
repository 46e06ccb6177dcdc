// Stand-in for UnityEngine.Resources (the engine is not available here): loads by path the assets
// the player registers.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load<Object>(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			foreach (var pair in Engine.Assets)
			{
				if (pair.Key == path && pair.Value is T asset)
				{
					return asset;
				}
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var list = new List<T>();
			foreach (var pair in Engine.Assets)
			{
				if ((pair.Key == path || pair.Key.StartsWith(path + "/")) && pair.Value is T asset)
				{
					list.Add(asset);
				}
			}
			return list.ToArray();
		}
	}
}
