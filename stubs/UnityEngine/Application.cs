// Stand-in for UnityEngine.Application and SystemLanguage (the engine is not available here).
using System.Globalization;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Follows the machine's culture.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
			}
		}

		/// <summary>Saves the prefs and ends the player.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("[Application] open " + url);
		}
	}

	public enum SystemLanguage
	{
		English,
		Russian,
		Unknown
	}
}
