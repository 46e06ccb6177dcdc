using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The jobs around the clock and the save: back to the map, sales, notifications, save and restore.</summary>
	public class SaveTests
	{
		private static LocationController Location
		{
			get { return ServiceLocator.Instance.LocationLoader.GetLocationController(); }
		}

		private static string TextOf(Session s, string name)
		{
			return s.Player.Find(name).GetComponent<Text>().text;
		}

		/// <summary>Cats 0 and 1 on the chairs, the chest upgraded (with the cheat's coins) and taken: a 60-minute search.</summary>
		private static void StartSearch(Session s)
		{
			s.Run("call SceneController CHEAT", "drag Cat0 Chair0", "drag Cat1 Chair1", "wait 1",
				"call ChooseChestPopup UpgradeChest", "call ChooseChestPopup TakeChest", "wait 2");
		}

		/// <summary>The store's call for a bought chest, then its reward slide paged through to the end.</summary>
		private static void OpenPremiumChest(Session s, int rarity)
		{
			s.Run("call Screens ShowShop", "wait 1", "call ShopInApp GivePremiumChest " + rarity, "wait 5",
				"call FinalSlide ShowNext", "wait 2", "call FinalSlide ShowNext", "wait 2", "call FinalSlide ShowNext", "wait 1");
		}

		/// <summary>Moves the saved search's end back, as if that time went by while the game was closed.</summary>
		private static void AgeSavedSearch(double seconds)
		{
			for (int i = 0; i < 10; i++)
			{
				var timer = TimerObjectFactory.Deserialize(PlayerPrefs.GetString("Timer " + i, ""));
				if (timer is CatsWorkTimer)
				{
					timer.TimeEnd -= seconds;
					PlayerPrefs.SetString("Timer " + i, timer.Serialize());
				}
			}
		}

		[Fact]
		public void BackFromALocationReturnsToTheMapCentredOnIt()
		{
			using var s = Session.AfterTutorial(location1Open: true);
			s.Run("wait 5", "call MapController GoBackToLocation", "wait 5");
			Assert.True(s.Shows("Location"));
			Assert.False(s.Shows("MapScene"));

			s.Run("call Location BackToMap", "wait 3");
			Assert.False(s.Shows("Location"));
			Assert.True(s.Shows("MapScene"));
			Assert.Equal("GARDEN", TextOf(s, "InfoPin/LocationName"));
			// Centred: the map's offset rests on location 0's centre (MapController's offsets, 0.07 up), whole tiles apart.
			var offset = Object.FindObjectOfType<MapController>().WorldCurveShader.GetTextureOffset("_MainTex");
			Assert.Equal(0f, offset.x - Mathf.Round(offset.x), 3);
			Assert.Equal(0f, offset.y - Mathf.Round(offset.y), 3);
			Assert.Contains("[Amplitude] WorldMap {num: 0}", s.Output);
		}

		[Fact]
		public void ASaleRunsADayThenTheNextStartsAndSaleChestsBringTheSpecialCats()
		{
			using var s = Session.AfterTutorial(cats: 8);
			s.Run("wait 7", "call Screens ShowSales", "wait 1");
			Assert.Equal(1, PlayerPrefs.GetInt("Created Sale"));
			Assert.Equal("23:59", TextOf(s, "SaleButton/SaleTimer"));
			Assert.Equal("$4.99", TextOf(s, "PopupSales/PriceText"));
			s.Run("call PopupSales Hide", "away 86401", "wait 1");
			Assert.False(s.Shows("SaleButton"));

			OpenPremiumChest(s, 3);
			s.Run("tap NewCatItem", "wait 1", "tap CoinsItem", "wait 8");
			OpenPremiumChest(s, 4);
			s.Run("tap NewCatItem", "wait 1", "tap CoinsItem", "wait 8");
			Assert.True(s.Profile.IsSpecialCatUnlocked(0) && s.Profile.IsSpecialCatUnlocked(1));
			var cats = new[] { s.Player.Find("Cat10").transform, s.Player.Find("Cat11").transform };
			var before = cats.Select(c => c.position).ToArray();
			var walked = new bool[2];
			for (int i = 0; i < 60 && !(walked[0] && walked[1]); i++)
			{
				s.Run("wait 5");
				walked[0] |= cats[0].position != before[0];
				walked[1] |= cats[1].position != before[1];
			}
			Assert.True(walked[0] && walked[1]);

			// The ninth cat finishes the location: the next sale starts, with the other offer.
			OpenPremiumChest(s, 0);
			s.Run("tap NewCatItem", "wait 6", "tap CoinsItem", "wait 8", "call Screens ShowSales", "wait 1");
			Assert.True(s.Shows("PopupNewLocation"));
			Assert.Equal("23:59", TextOf(s, "SaleButton/SaleTimer"));
			Assert.Equal("$2.99", TextOf(s, "PopupSales/PriceText"));
		}

		[Fact]
		public void LeavingDuringASearchSchedulesTheChestNoticeAndComingBackCancelsIt()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 6");
			StartSearch(s);
			int left = Location.GetLeftWorkTime();
			var output = s.Run("away 600");
			var chest = Regex.Match(output, @"#(\d+) in (\d+) s: Cats opened the chest!");
			var daily = Regex.Match(output, @"#(\d+) in 86400 s: Daily Notification!");
			Assert.True(chest.Success && daily.Success, output);
			Assert.InRange(int.Parse(chest.Groups[2].Value), left - 1, left);
			Assert.Contains("#" + chest.Groups[1].Value + " cancelled", output);
			Assert.Contains("#" + daily.Groups[1].Value + " cancelled", output);
		}

		[Fact]
		public void QuittingAndStartingAgainContinuesTheGame()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 6");
			StartSearch(s);
			s.Run("call Screens ShowShop", "wait 1", "call ShopInApp GivePremiumChest 0", "wait 1");

			// The search goes on with its cats on the chairs, and the bought chest comes over it.
			int before = Location.GetLeftWorkTime();
			using var s1 = s.Restart();
			s1.Run("wait 9");
			Assert.Equal(0, Location.Chairs[0].GetCat().CatID);
			Assert.Equal(1, Location.Chairs[1].GetCat().CatID);
			// The clock goes on from where the last run left it: never more time left than before.
			int left = Location.GetLeftWorkTime();
			Assert.InRange(left, before - 12, before - 9);
			s1.Run("wait 3");
			Assert.InRange(Location.GetLeftWorkTime(), left - 4, left - 2);
			Assert.True(s1.Shows("FinalSlide/Container/NewCatItem"));

			// Its rewards, shown but not collected, are paid on the next start; the search ended meanwhile.
			s1.Run("call FinalSlide ShowNext", "wait 2", "call FinalSlide ShowNext", "wait 2", "call FinalSlide ShowNext", "wait 1");
			Assert.False(PlayerPrefs.HasKey("premiumChest"));
			AgeSavedSearch(7200);
			using var s2 = s1.Restart();
			s2.Run("wait 6");
			Assert.Equal(300 + 1000 - 500 + 500, s2.Profile.CurrentMoney());
			Assert.True(s2.Profile.IsCatUnlocked(0, 3));
			Assert.True(s2.Shows("ButtonTakeResult"));

			// A profile from an older game of three locations (and no push ids yet) gets the fourth.
			var bools = string.Join(",", Enumerable.Range(0, 27).Select(i => i < 4 || i == 9 || i == 10 || i == 18 || i == 19 ? "true" : "false"));
			var counts = string.Join(",", Enumerable.Range(0, 27).Select(i => i < 4 ? "2" : "0"));
			PlayerPrefs.SetString("Profile", "{\"_money\":777,\"_numberOfLocations\":3,\"_locationsUnlocked\":[true,false,false],\"_locationsPercent\":[0,5,5],"
				+ "\"_catsUnlocked\":[" + bools + "],\"_catsCount\":[" + counts + "],\"_locationsInProgress\":[true,false,false]}");
			using var s3 = s2.Restart();
			s3.Run("wait 6");
			Assert.Equal(4, s3.Profile.NumberOfLocations());
			Assert.Equal(777, s3.Profile.CurrentMoney());
			Assert.True(s3.Profile.IsCatUnlocked(0, 3) && !s3.Profile.IsCatUnlocked(0, 4));
			Assert.True(s3.Profile.IsCatUnlocked(3, 0) && s3.Profile.IsCatUnlocked(3, 1) && !s3.Profile.IsLocationOpened(3));
			Assert.Equal(5, s3.Profile.GetLocationPercent(3));
			Assert.True(s3.Shows("ButtonTakeResult"));
			Assert.DoesNotContain("Exception", s3.Output);
		}

		[Fact]
		public void TimersComeBackOnceOnTheNextStartAfterASaleEndsDuringASearch()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 6", "away 86380");
			StartSearch(s);
			s.Run("wait 25");
			Assert.False(ServiceLocator.Instance.SalesController.IsSaleActive());

			using var s1 = s.Restart();
			s1.Run("wait 6");
			Assert.DoesNotContain("Exception", s1.Output);
			Assert.NotNull(Location.GetWorkTimer());
			Assert.Equal(1, Location.Chairs[1].GetCat().CatID);
			// One wandering timer, as before the restart: cats still move every 5 seconds.
			Assert.Single(ServiceLocator.Instance.TimeController.GetTimers().OfType<CatsMoveTimer>());
		}

		[Fact]
		public void TheSaleOfferAlternatesAndASaleStartedWithoutAStoredTimerEnds()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 2");
			// The first sale: slot 0 with the shift of 1 shows offer 1.
			Assert.Equal(1, ServiceLocator.Instance.SalesController.GetCurrentSaleIndex());

			// Started again with the sale's timer stored.
			using var s1 = s.Restart();
			var sales = ServiceLocator.Instance.SalesController;
			Assert.True(sales.IsSaleActive());
			Assert.Equal(1, sales.GetCurrentSaleIndex());
			s1.Run("away 86401");
			Assert.False(sales.IsSaleActive());
			Assert.Equal(0, sales.GetCurrentSaleIndex());

			// Started again with no sale running: the next one, started later, ends after its day too.
			using var s2 = s1.Restart();
			sales = ServiceLocator.Instance.SalesController;
			Assert.False(sales.IsSaleActive());
			sales.StartNewSale();
			Assert.True(sales.IsSaleActive());
			s2.Run("away 86401");
			Assert.False(sales.IsSaleActive());
			Assert.Equal(1, sales.GetCurrentSaleIndex());

			// A stored sale whose timer is gone, still in slot 0, counts as over.
			PlayerPrefs.SetInt("Sales Index", 0);
			PlayerPrefs.DeleteKey("Sales Number 0");
			PlayerPrefs.DeleteKey("Sales Number 1");
			using var s3 = s2.Restart();
			Assert.False(ServiceLocator.Instance.SalesController.IsSaleActive());
			Assert.Equal(1, PlayerPrefs.GetInt("Sales Number 0"));
			Assert.Equal(0, ServiceLocator.Instance.SalesController.GetCurrentSaleIndex());
		}

		[Fact]
		public void PendingRewardItemsKeepTheirOwnKeysAndArePaidByLocation()
		{
			using var s = Session.AfterTutorial(cats: 8);
			s.Run("wait 6");
			var rewards = Location.RewardController;
			RewardItem Coins(int amount)
			{
				var item = Object.Instantiate(Location.CoinsReward);
				item.Create(amount);
				item.Index = rewards.AddReward(item);
				return item;
			}
			var first = Coins(100);
			Coins(200);
			rewards.FinishReward(first);
			// A later chest's coins while the 200 still wait.
			Coins(400);
			var saved = Enumerable.Range(0, 5).Where(i => PlayerPrefs.HasKey($"reward item {i} type")).Select(i => PlayerPrefs.GetInt($"reward item {i} amount"));
			Assert.Equal(new[] { 200, 400 }, saved.OrderBy(a => a));

			// Saved by other visits: coins of location 2, a cat of location 1, the ninth cat of location 0.
			void Saved(int slot, RewardItem.RewardType type, int amount, int location)
			{
				SPlayerPrefs.SetInt($"reward item {slot} type", (int)type);
				SPlayerPrefs.SetInt($"reward item {slot} amount", amount);
				SPlayerPrefs.SetInt($"reward item {slot} location", location);
			}
			Saved(2, RewardItem.RewardType.Money, 50, 2);
			Saved(3, RewardItem.RewardType.NewCat, 1, 1);
			Saved(4, RewardItem.RewardType.NewCat, 1, 0);

			using var s1 = s.Restart();
			s1.Run("wait 6");
			Assert.Equal(300 + 200 + 400 + 50, s1.Profile.CurrentMoney());
			Assert.True(s1.Profile.IsCatUnlocked(0, 8));
			Assert.True(s1.Profile.IsLocationOpened(1));
			Assert.False(s1.Profile.IsCatUnlocked(1, 2));
			Assert.True(PlayerPrefs.HasKey("reward item 3 type"));
			Assert.False(PlayerPrefs.HasKey("reward item 4 type"));
		}
	}
}
