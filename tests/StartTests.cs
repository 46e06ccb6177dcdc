/*
 * Tests for the game outside a location, driven through Session. They cover the fresh profile and
 * its money label, the intro comic, world-map touches and scrolling, and which location opens.
 * They also cover throttling of interstitial ads and rewarded videos, notifications on leaving,
 * the currency converter reading rates from a local www folder, the top bar, the locked-map popup,
 * profiles growing to more locations, timers surviving a save, and per-frame clock events.
 * Reflection reaches private fields: _displacement gives where the map has rolled, and
 * _lastAdsTime is backdated so the ad interval passes without waiting. Rewarded-video failure is
 * forced through the static plugin flag and cleared in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The jobs outside a location: boot, the intro comic, the top bar, popups, ads, conversion.</summary>
	public class StartTests
	{
		[Fact]
		public void BootSavesAFreshProfileAndShowsTheMoney()
		{
			using var s = new Session();
			// Boot writes the 300-coin fresh profile into the "Profile" key and shows it in the
			// top bar.
			Assert.Equal(300, s.Profile.CurrentMoney());
			Assert.Contains("\"_money\":300", PlayerPrefs.GetString("Profile"));
			Assert.Equal("300", ServiceLocator.Instance.SceneController.MoneyText.text);
			Assert.Contains("[Amplitude] Session Start {count: 0, playerMoney: 300", s.Output);
		}

		private static string Text(Session s, string name)
		{
			return s.Player.Find(name).GetComponent<Text>().text;
		}

		[Fact]
		public void TheIntroComicPagesThroughThenMarksItSeenAndLoadsLocation0()
		{
			using var s = new Session();
			s.Run("wait 6");
			for (int i = 0; i < 3; i++)
			{
				s.Run("call ComicPage ShowNextPart", "wait 2");
			}
			// After three page turns the comic is on Page2 and not yet marked as seen. The fourth
			// turn marks it and loads the location.
			Assert.True(s.Shows("Page2"));
			Assert.Equal(0, PlayerPrefs.GetInt("Comic Seen"));
			s.Run("call ComicPage ShowNextPart", "wait 3");
			Assert.Equal(1, PlayerPrefs.GetInt("Comic Seen"));
			Assert.False(s.Shows("ComicPage"));
			Assert.True(s.Shows("Location/Scene"));
		}

		/// <summary>A touch on the middle of the location's area: MapBuilder.GetLocationByPixels inverted at the map's displacement.</summary>
		private static string TouchOn(int location)
		{
			// The map's private displacement is read by reflection, since it changes as the map
			// rolls.
			var d = (Vector2)typeof(MapController).GetField("_displacement", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(UnityEngine.Object.FindObjectOfType<MapController>());
			const float size = GamePlayer.GameAssets.MapSize;
			var c = GamePlayer.GameAssets.AreaCentres[location] * size;
			// Shifts v by the nearest whole multiple of size into about -size/2 to size/2. For a
			// size of 10, 7 becomes 7 - 10 = -3.
			Func<float, float> wrap = v => v - size * Mathf.Round(v / size);
			// The wrapped offset of the area's centre from the map's displaced origin is divided
			// by 1.5 and by 450 (800 for y), centred on 0.5, and scaled to screen pixels.
			float x = (wrap(c.x - size / 2 - (d.x - 0.25f) * size) / 1.5f / 450 + 0.5f) * Screen.width;
			float y = (wrap(c.y - size / 2 - (d.y - 0.25f) * size) / 1.5f / 800 + 0.5f) * Screen.height;
			return $"touch {(int)x} {(int)y}";
		}

		[Fact]
		public void TheWorldMapRollsShowsPinsEntersALocationAndComesBack()
		{
			using var s = Session.AfterTutorial(3, location1Open: true);
			s.Run("wait 6");
			s.Run(TouchOn(1), "wait 2");
			Assert.Equal("BEACH", Text(s, "InfoPin/LocationName"));
			Assert.Equal("Collected:  3/9", Text(s, "InfoPin/CollectedText"));
			Assert.True(s.Shows("UnLockedLocationButton"));
			s.Run("call MapController GoToLocation", "wait 4");
			Assert.False(s.Shows("MapScene"));
			Assert.Equal(1, ServiceLocator.Instance.LocationLoader.GetLocationId());
			Assert.Equal("2/9", Text(s, "LocationProgressText"));
			s.Run("call Location BackToMap", "wait 3");
			Assert.False(s.Shows("Location"));
			Assert.Equal("BEACH", Text(s, "InfoPin/LocationName"));
			s.Run(TouchOn(2), "wait 2");
			Assert.Equal("FOREST", Text(s, "InfoPin/LocationName"));
			Assert.Equal("Collected:  2/9", Text(s, "InfoPin/CollectedText"));
			Assert.True(s.Shows("LockedLocationButton"));
			var before = TouchOn(2);
			// Scrolling rolls the map: the pin hides, and location 2 now sits under a different
			// touch.
			s.Run("scroll 300 100", "wait 2");
			Assert.False(s.Shows("InfoPin"));
			Assert.NotEqual(before, TouchOn(2));
		}

		[Fact]
		public void AtMapStartALocationOpensOnlyWhenThePreviousHasAllNineCats()
		{
			// Nine cats in location 0 open location 1 but not 2. The map then stays up instead of
			// entering a location.
			using var s = Session.AfterTutorial(9);
			s.Run("wait 6");
			Assert.True(s.Profile.IsLocationOpened(1));
			Assert.False(s.Profile.IsLocationOpened(2));
			Assert.True(s.Shows("MapScene"));
			Assert.False(s.Shows("Location"));
		}

		private static void TwoMinutesPass(AdsController ads)
		{
			// Uses the wall clock, not the game clock, because _lastAdsTime is a DateTime.
			typeof(AdsController).GetField("_lastAdsTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads, DateTime.Now.AddMinutes(-2));
		}

		private static int Count(string text, string part)
		{
			// Occurrences of part: "a x b x" split on "x" gives three pieces, so 2.
			return text.Split(part).Length - 1;
		}

		[Fact]
		public void AdsComeAtMostEveryTwoMinutesToPlayersNotKnownToPayAndNotWhileOff()
		{
			using var s = Session.AfterTutorial();
			var ads = ServiceLocator.Instance.AdsController;
			ads.ShowAd();
			ads.ShowAd();
			TwoMinutesPass(ads);
			s.Profile.SetPlayerPaying(false);
			ads.ShowAd();
			ads.ShowAd();
			// Four ShowAd calls made only one interstitial, because the second call of each pair
			// fell inside the two minutes.
			Assert.Equal(1, Count(s.Output, "[Ads] WA"));
			Assert.Equal(1, Count(s.Output, "[Ads] interstitial"));
			TwoMinutesPass(ads);
			ads.DisableAds();
			ads.ShowAd();
			ads.ReenableAds();
			TwoMinutesPass(ads);
			s.Profile.SetPlayerPaying(true);
			ads.ShowAd();
			// Neither the call while ads are disabled nor the one to a paying player shows an ad,
			// so the count stays at 1.
			Assert.Equal(1, Count(s.Output, "[Ads] interstitial"));
			bool paid = false;
			ads.ShowVA(watched => paid = watched);
			Assert.True(paid);
		}

		[Fact]
		public void RewardedVideosPayOnlyWhenWatched()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 1");
			bool paid = false;
			try
			{
				Dordevel.DordevelPlugin.RewardedVideoFails = true;
				// The callback sets paid whatever it receives, so false afterwards means a failed
				// video never calls it.
				ServiceLocator.Instance.AdsController.ShowVA(watched => paid = true);
				PopupController.Instance.ShowNotEnoughCoins(50);
				s.Run("call NotEnoughMoneyPanel ShowAd");
			}
			finally
			{
				Dordevel.DordevelPlugin.RewardedVideoFails = false;
			}
			Assert.False(paid);
			Assert.Equal(300, s.Profile.CurrentMoney());
			Assert.True(s.Shows("NotEnoughMoneyPanel"));
		}

		[Fact]
		public void TheNotEnoughCoinsVideoPays20To44Coins()
		{
			using var s = Session.AfterTutorial(3, location1Open: true);
			s.Run("wait 1");
			PopupController.Instance.ShowNotEnoughCoins(50);
			Assert.True(s.Shows("NotEnoughMoneyPanel"));
			s.Run("call NotEnoughMoneyPanel ShowAd");
			// 300 plus the video's 20 to 44 coins; the label matches and the panel closes.
			Assert.InRange(s.Profile.CurrentMoney(), 320, 344);
			Assert.Equal(s.Profile.CurrentMoney().ToString(), Text(s, "MoneyText"));
			Assert.False(s.Shows("NotEnoughMoneyPanel"));
		}

		[Fact]
		public void LeavingTheAppSchedulesTheDailyReminderAndComingBackCancelsIt()
		{
			using var s = Session.AfterTutorial();
			var output = s.Run("wait 1", "away 60");
			// The default of -1 would make both Contains checks fail if no id was stored.
			int id = PlayerPrefs.GetInt("_dailyNotificationId", -1);
			Assert.Contains($"[Notification] #{id} in 86400 s: Daily Notification!", output);
			Assert.Contains($"[Notification] #{id} cancelled", output);
		}

		[Fact]
		public void ConverterGetsItsRatesFromTheFolderAndConvertsFromTheCacheAfterARestart()
		{
			var www = Directory.CreateTempSubdirectory("cats-www").FullName;
			Directory.CreateDirectory(Path.Combine(www, "api.fixer.io"));
			// The converter asks the session's www root for this file: USD base, 0.9 EUR and 75
			// RUB to the dollar.
			File.WriteAllText(Path.Combine(www, "api.fixer.io", "latest"), "{\"base\":\"USD\",\"date\":\"2026-12-14\",\"rates\":{\"EUR\":0.9,\"RUB\":75}}");
			using var first = new Session(wwwRoot: www);
			// 9 EUR / 0.9 = 10, 150 RUB / 75 = 2, an unknown code gives -1, and USD stays 9.
			var output = first.Run("wait 4", "call Converter Convert 9 EUR", "call Converter Convert 150 RUB", "call Converter Convert 9 XYZ", "call Converter Convert 9 USD");
			// Exactly one "Waiting" line while the rates are fetched.
			Assert.Single(first.Output.Split('\n'), line => line == "Waiting");
			Assert.Contains("= 10\n", output);
			Assert.Contains("= 2\n", output);
			Assert.Contains("= -1\n", output);
			Assert.Contains("= 9\n", output);

			using var s = first.Restart();
			output = s.Run("wait 4", "call Converter Convert 9 EUR");
			// After the restart the cached rates answer without fetching again.
			Assert.DoesNotContain("Waiting", output);
			Assert.EndsWith("= 10\n", output);
		}

		[Fact]
		public void ConverterAsksAgainUntilTheRatesAreAnswered()
		{
			var www = Directory.CreateTempSubdirectory("cats-www").FullName;
			using var s = new Session(wwwRoot: www);
			s.Run("wait 4");
			Directory.CreateDirectory(Path.Combine(www, "api.fixer.io"));
			File.WriteAllText(Path.Combine(www, "api.fixer.io", "latest"), "{\"base\":\"USD\",\"date\":\"2026-12-14\",\"rates\":{\"EUR\":0.9}}");
			// The file appears only after the first request. Within seven more seconds the
			// converter has asked again and converts.
			Assert.EndsWith("= 10\n", s.Run("wait 7", "call Converter Convert 9 EUR"));
		}

		[Fact]
		public void TheTopBarShowsTheMoneyCheatsOpensSettingsAndTheOfflinePopupAndExits()
		{
			using var s = Session.AfterTutorial(3, location1Open: true);
			s.Run("wait 1", "call SceneController CHEAT");
			// CHEAT adds 1000 to 300, and spending updates the label immediately.
			Assert.Equal("1300", Text(s, "MoneyText"));
			s.Profile.Spend(100);
			Assert.Equal("1200", Text(s, "MoneyText"));
			s.Run("call Settings Show", "call SceneController ShowOfflinePopup");
			Assert.True(s.Shows("Topbar/Settings"));
			Assert.Equal("No connection", Text(s, "OfflineText"));
			s.Run("call SceneController HideOfflinePopup", "call SceneController Exit");
			Assert.False(s.Shows("OfflinePopup"));
			// Exit sets the player's Quit flag.
			Assert.True(s.Player.Quit);
		}

		[Fact]
		public void TheLockedMapPopupShowsTheUnbrokenRunOfCats()
		{
			using var s = Session.AfterTutorial(2, location1Open: true);
			s.Profile.UnlockCat(0, 3);
			// Cats 0, 1 and 3 are unlocked. The popup counts only the unbroken run from 0, so it
			// shows 2/9 and fills 2/9 of the bar.
			s.Run("wait 1", "call LockedMapPopup Show Garden Сад 0", "wait 1");
			Assert.Equal("Garden", Text(s, "LockedMapPopup/NameText"));
			Assert.Equal("2/9", Text(s, "ProgressText"));
			Assert.Equal(2 / 9f, s.Player.Find("ProgressBar").GetComponent<Image>().fillAmount, 5);
		}

		[Fact]
		public void TheProfileSurvivesARestartAndGrowsToMoreLocations()
		{
			using var first = Session.AfterTutorial(3, location1Open: true);
			first.Profile.AddMoney(50);
			first.Profile.UnlockCat(1, 5);
			var s = first.Restart();
			Assert.Equal(350, s.Profile.CurrentMoney());
			Assert.True(s.Profile.IsCatUnlocked(0, 2) && s.Profile.IsCatUnlocked(1, 5) && !s.Profile.IsCatUnlocked(0, 3));
			Assert.True(s.Profile.IsLocationOpened(1));

			var json = JsonNode.Parse(PlayerPrefs.GetString("Profile")).AsObject();
			json["_numberOfLocations"] = 3;
			foreach (var name in new[] { "_locationsUnlocked", "_locationsPercent", "_locationsInProgress", "_pushLocationGUID", "_catsUnlocked", "_catsCount" })
			{
				var array = json[name].AsArray();
				// A three-location profile keeps 27 cat entries (three locations of nine) and
				// three of each location array.
				int keep = name.StartsWith("_cats") ? 27 : 3;
				while (array.Count > keep)
				{
					array.RemoveAt(keep);
				}
			}
			PlayerPrefs.SetString("Profile", json.ToJsonString());
			using var grown = s.Restart();
			Assert.Equal(4, grown.Profile.NumberOfLocations());
			Assert.Equal(350, grown.Profile.CurrentMoney());
			Assert.True(grown.Profile.IsCatUnlocked(1, 5) && grown.Profile.IsLocationOpened(1));
			// The added fourth location starts with cats 0 and 1 unlocked and a percent of 5, and
			// it stays closed.
			Assert.True(grown.Profile.IsCatUnlocked(3, 1) && !grown.Profile.IsCatUnlocked(3, 2));
			Assert.Equal(5, grown.Profile.GetLocationPercent(3));
			Assert.False(grown.Profile.IsLocationOpened(3));
		}

		[Fact]
		public void SavedTimersComeBackWithoutDoneOrUnreadableOnes()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 2");
			var clock = ServiceLocator.Instance.TimeController;
			// Right after boot, the sale's timer is the only one.
			var sale = clock.GetTimers().Single();
			clock.CreateTimer<CatsWorkTimer>(100, 0, new[] { 0, 1 }, 2);
			sale.Stop();
			// The stopped sale timer isn't saved, so the count is 1.
			s.Profile.SaveTimers();
			Assert.Equal(1, PlayerPrefs.GetInt("Timer Count"));
			s.Profile.LoadProfile();
			var work = Assert.IsType<CatsWorkTimer>(clock.GetTimers().Single());
			Assert.Equal(new[] { 0, 1 }, work.CatsID);
			Assert.Equal(2, work.ChestRarity);

			// Timer 0 still holds the work timer. An unknown type and a non-JSON string are
			// skipped on load, without any exception.
			PlayerPrefs.SetInt("Timer Count", 3);
			PlayerPrefs.SetString("Timer 1", "{\"_type\":\"Nothing\"}");
			PlayerPrefs.SetString("Timer 2", "not a timer");
			s.Profile.LoadProfile();
			Assert.IsType<CatsWorkTimer>(clock.GetTimers().Single());
		}

		[Fact]
		public void TheClockRaisesEachFrameForATimerPastItsEndUntilItStops()
		{
			using var s = Session.AfterTutorial(3, location1Open: true);
			s.Run("wait 1");
			var clock = ServiceLocator.Instance.TimeController;
			var timer = clock.CreateTimer<SalesTimer>(1);
			int raised = 0;
			// Counts only this timer's events among everything the clock raises.
			clock.SubscribeToEvent(t => raised += t == timer ? 1 : 0);
			s.Run("wait 0.9");
			Assert.Equal(0, raised);
			s.Run("wait 1");
			// After its one second the clock raises the timer on every frame, 26 to 28 times in
			// the next second. After Stop it raises none.
			Assert.InRange(raised, 26, 28);
			timer.Stop();
			int stopped = raised;
			s.Run("wait 1");
			Assert.Equal(stopped, raised);
		}
	}
}
