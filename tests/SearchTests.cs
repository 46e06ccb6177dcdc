/*
 * Tests that drive a booted game through Session's text commands (wait, drag, tap, call, swipe)
 * and then check the profile, the running timers, the labels on screen and the printed output. A
 * search starts when two cats sit on the chairs and a chest is taken from the choice popup. That
 * creates one CatsWorkTimer, which WorkTimer and Now read against the game clock. When the timer
 * ends, the search waits for TakeReward, and FinalSlide then pays the rewards. The later tests
 * call Chest, StaticValues and LocationGrid directly. They still open a Session first, because
 * ServiceLocator.Instance and PlayerPrefs come from the booted game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs of a chest search in a location: the first chest, seating cats, choosing a chest,
	/// its end and rewards, swiping, the skip video and the wandering cats.
	/// </summary>
	public class SearchTests
	{
		/// <summary>A first launch up to the first chest's drop: the intro comic paged through.</summary>
		private static readonly string[] Comic =
		{
			"wait 6", "call ComicPage ShowNextPart", "wait 2", "call ComicPage ShowNextPart", "wait 2",
			"call ComicPage ShowNextPart", "wait 2", "call ComicPage ShowNextPart", "wait 3",
		};

		/// <summary>
		/// Player.Find throws ArgumentException when the object isn't showing (Session.Shows
		/// depends on this), so a missing label fails the test instead of giving null.
		/// </summary>
		private static string Text(Session s, string name)
		{
			return s.Player.Find(name).GetComponent<Text>().text;
		}

		/// <summary>
		/// Single throws on zero timers and on more than one, so every caller also asserts that
		/// exactly one search is running.
		/// </summary>
		private static CatsWorkTimer WorkTimer()
		{
			return ServiceLocator.Instance.TimeController.GetTimers().OfType<CatsWorkTimer>().Single();
		}

		/// <summary>
		/// The same clock that TimeEnd is measured on, so TimeEnd - Now() gives the seconds left in
		/// the search.
		/// </summary>
		private static double Now()
		{
			return ServiceLocator.Instance.TimeController.GetCurrentTime();
		}

		/// <summary>A saved game past the tutorial in location 0 with two cats seated and the chest choice open.</summary>
		private static Session Seated(int cats = 3)
		{
			// AfterTutorial unlocks cats 0 to cats-1 of location 0. Without location 1 open, its
			// world map enters location 0 within the six-second wait.
			var s = Session.AfterTutorial(cats);
			// Cats 0 and 1 go on the chairs, so with the default of three cats, Cat2 is left idle
			// for the wandering checks.
			s.Run("wait 6", "drag Cat0 Chair0", "drag Cat1 Chair1", "wait 1");
			return s;
		}

		[Fact]
		public void FirstChestGivesTwoCatsJoinsTheirMapAndBringsTheChairs()
		{
			using var s = new Session();
			// A Session built without a prefs path starts on a new temp file, so this is a true
			// first launch.
			s.Run(Comic);
			s.Run("wait 4", "call FinalSlide ShowNext", "wait 3");
			Assert.True(s.Shows("FinalSlide/Container/NewCatItem"));
			s.Run("call FinalSlide ShowNext", "wait 3", "call FinalSlide ShowNext", "wait 2");
			s.Run("tap NewCatItem#0", "tap NewCatItem#1", "wait 6");
			Assert.True(s.Profile.IsCatUnlocked(0, 0) && s.Profile.IsCatUnlocked(0, 1) && !s.Profile.IsCatUnlocked(0, 2));
			Assert.True(s.Shows("Cat0") && s.Shows("Cat1") && !s.Shows("Cat2"));
			// The first chest pays no coins: the money stays at the fresh profile's 300.
			Assert.Equal(300, s.Profile.CurrentMoney());
			Assert.Equal(4, s.Player.Find("ConnectedMap").transform.childCount);
			s.Run("tap ConnectedMap", "wait 1");
			Assert.True(s.Shows("MapScreen/MapPiece4") && s.Shows("MapScreen/MapPiece0") && !s.Shows("MapScreen/MapPiece8"));
			s.Run("call Location HideMap", "wait 4");
			Assert.False(s.Shows("MapScreen"));
			Assert.False(s.Shows("Chair0"));
			s.Run("call ComicExplainerPopup Hide", "wait 2");
			Assert.True(s.Shows("Chair0") && s.Shows("Chair1") && s.Shows("TutorialChairsPopup"));
			Assert.False(s.Shows("ComicExplainerPopup"));
			// Both upgrades go through without spending: the chest becomes golden and the money is
			// still 300 afterwards.
			s.Run("drag Cat0 Chair0", "drag Cat1 Chair1", "wait 1", "call PopupChest1 UpgradeChest", "call PopupChest1 UpgradeChest");
			Assert.Equal("GOLDEN CHEST", Text(s, "PopupChest1/ChestName"));
			Assert.Equal(300, s.Profile.CurrentMoney());
			s.Run("call PopupChest1 TakeChest");
			Assert.Equal(2, WorkTimer().ChestRarity);
			// Rarity 2 lasts 240 minutes in the chest table, but this first search ends within 10
			// seconds.
			Assert.InRange(WorkTimer().TimeEnd - Now(), 9, 10);
			Assert.DoesNotContain("Exception", s.Output);
		}

		[Fact]
		public void SeatingTwoCatsOpensTheChoiceAndClosingItFreesTheChairs()
		{
			using var s = Session.AfterTutorial();
			// With one cat seated, the choice popup must not open yet.
			s.Run("wait 6", "drag Cat0 Chair0", "wait 1");
			Assert.False(s.Shows("ChooseChestPopup"));
			// Tapping a cat and then a chair seats it like a drag, so Cat2 rather than Cat1 takes
			// chair 1.
			s.Run("tap Cat2", "tap Chair1", "wait 2");
			var chairs = ServiceLocator.Instance.LocationLoader.GetLocationController().Chairs;
			Assert.Equal(new[] { 0, 2 }, chairs.Select(c => c.GetCat().CatID));
			Assert.True(s.Shows("ChooseChestPopup"));
			s.Run("call ChooseChestPopup Hide", "wait 3");
			Assert.False(s.Shows("ChooseChestPopup"));
			// Hiding the popup sends both cats back to the grid. All three then stand on separate
			// nodes between 0 and 9.
			Assert.All(chairs, c => Assert.Null(c.GetCat()));
			var nodes = new[] { "Cat0", "Cat1", "Cat2" }.Select(n => s.Player.Find(n).GetComponent<LocationCat>().GetNodeIndex()).ToList();
			Assert.All(nodes, n => Assert.InRange(n, 0, 9));
			Assert.Equal(3, nodes.Distinct().Count());
			s.Run("drag Cat1 Chair0", "drag Cat0 Chair1", "wait 1");
			Assert.True(s.Shows("ChooseChestPopup"));
			Assert.DoesNotContain("Exception", s.Output);
		}

		[Fact]
		public void ChoosingAChestShowsItsRewardsUpgradesForCoinsAndStartsTheSearch()
		{
			using var s = Seated();
			// These labels come from StaticValues' row for rarity 0: the next price is 500, old
			// cats 3-4, coins 270-330, new-cat chance 5%.
			Assert.Equal("WOODEN CHEST", Text(s, "ChooseChestPopup/ChestName"));
			Assert.Equal("500", Text(s, "NextChestPrice"));
			Assert.Equal("3-4", Text(s, "ChestCatReward"));
			Assert.Equal("270-330", Text(s, "ChestMoneyReward"));
			Assert.Equal("5%", Text(s, "ChestProbabilityReward"));
			// The 300 coins don't cover the 500 upgrade, so nothing changes.
			s.Run("call ChooseChestPopup UpgradeChest");
			Assert.Equal(300, s.Profile.CurrentMoney());
			Assert.Equal("WOODEN CHEST", Text(s, "ChooseChestPopup/ChestName"));
			// 300 + 400 = 700, and the upgrade to silver costs 500, leaving 200. The next step to
			// gold costs 1000, so that try is refused.
			s.Profile.AddMoney(400);
			s.Run("call ChooseChestPopup UpgradeChest");
			Assert.Equal(200, s.Profile.CurrentMoney());
			Assert.Equal("SILVER CHEST", Text(s, "ChooseChestPopup/ChestName"));
			Assert.Equal("1000", Text(s, "NextChestPrice"));
			Assert.Equal("360-440", Text(s, "ChestMoneyReward"));
			s.Run("call ChooseChestPopup UpgradeChest");
			Assert.Equal(200, s.Profile.CurrentMoney());
			s.Run("call ChooseChestPopup TakeChest", "wait 2");
			Assert.False(s.Shows("ChooseChestPopup"));
			var timer = WorkTimer();
			Assert.Equal(1, timer.ChestRarity);
			Assert.Equal(new[] { 0, 1 }, timer.CatsID);
			// Silver lasts 60 minutes, which is 3600 s. Two seconds after taking the chest, about
			// 3597 to 3599 remain, shown as 59:57.
			Assert.InRange(timer.TimeEnd - Now(), 3597, 3599);
			Assert.Equal("59:57", Text(s, "RegionTimer/TextTime"));
			Assert.True(s.Player.Find("Cat0").GetComponent<LocationCat>().IsWorking());
			Assert.True(s.Profile.IsLocationInProgress(0));
			// The new search is saved to one of the "Timer 0" to "Timer 9" keys at once, with
			// rarity 1 in its JSON.
			Assert.Contains(Enumerable.Range(0, 10), i => PlayerPrefs.GetString("Timer " + i, "").Contains("\"_chestRarity\":1"));
			s.Run("wait 10");
			Assert.Equal("59:47", Text(s, "RegionTimer/TextTime"));
			Assert.DoesNotContain("Exception", s.Output);
		}

		[Fact]
		public void AnEndedSearchWaitsAndPaysCoinsANewCatAndRepeatCats()
		{
			using var s = Seated();
			// Each of cats 0 and 1 gets six more copies, so the repeat-cat payout can be told
			// apart from the other cat by their counts.
			s.Profile.AddCats(0, 0, 6);
			s.Profile.AddCats(0, 1, 6);
			// Wooden lasts 5 minutes. After 295 s the result button is still hidden; after 301 s
			// it shows, and the timer waits instead of being removed.
			s.Run("call ChooseChestPopup TakeChest", "wait 295");
			Assert.False(s.Shows("ButtonTakeResult"));
			s.Run("wait 6");
			Assert.True(s.Shows("ButtonTakeResult"));
			Assert.True(WorkTimer().IsWaiting);
			Assert.False(s.Player.Find("Cat0").GetComponent<LocationCat>().IsWorking());
			s.Run("call Location TakeReward", "wait 3");
			for (int i = 0; i < 3; i++)
			{
				s.Run("call FinalSlide ShowNext", "wait 1.5");
			}
			s.Run("tap CoinsItem", "tap NewCatItem", "tap OldCatItem", "wait 4");
			// 300 starting coins plus the wooden chest's 270 to 330; the test allows 570 to 629.
			Assert.InRange(s.Profile.CurrentMoney(), 570, 629);
			Assert.Equal(s.Profile.CurrentMoney().ToString(), ServiceLocator.Instance.SceneController.MoneyText.text);
			Assert.True(s.Profile.IsCatUnlocked(0, 3) && s.Shows("Cat3"));
			Assert.Equal("4/9", Text(s, "LocationProgressText"));
			// Whichever seated cat reached 11 received the chest's repeat copies; the other one
			// stays at 7.
			int repeat = s.Profile.GetCatCount(0, 0) == 11 ? 0 : 1;
			Assert.Equal(new[] { 11, 7 }, new[] { s.Profile.GetCatCount(0, repeat), s.Profile.GetCatCount(0, 1 - repeat) });
			Assert.True(s.Shows("CatProgressbar/ButtonCollect"));
			int money = s.Profile.CurrentMoney();
			float size = s.Player.Find("Cat" + repeat).transform.localScale.x;
			// Collecting the cat's progress reward adds 10 coins and makes that cat bigger.
			s.Run("call CatProgressbar CollectReward", "wait 3");
			Assert.Equal(money + 10, s.Profile.CurrentMoney());
			Assert.True(s.Player.Find("Cat" + repeat).transform.localScale.x > size);
			Assert.All(ServiceLocator.Instance.LocationLoader.GetLocationController().Chairs, c => Assert.Null(c.GetCat()));
			Assert.False(s.Profile.IsLocationInProgress(0));
			Assert.DoesNotContain("Exception", s.Output);
		}

		[Fact]
		public void SwipingTheChestTakesASecondOffAndAShortDragNothing()
		{
			using var s = Seated();
			s.Run("call ChooseChestPopup TakeChest", "wait 1");
			var timer = WorkTimer();
			double end = timer.TimeEnd;
			// With "Search Times" at 1, a long swipe takes nothing off. At 3 it does.
			PlayerPrefs.SetInt("Search Times", 1);
			s.Run("swipe ChestObject 0 300");
			Assert.Equal(end, timer.TimeEnd);
			PlayerPrefs.SetInt("Search Times", 3);
			s.Run("swipe ChestObject 0 300");
			Assert.Equal(end - 1, timer.TimeEnd);
			// A rightward swipe and a downward swipe count as well: three long swipes take 3
			// seconds off the end.
			s.Run("swipe ChestObject 300 0", "swipe ChestObject 0 -200");
			Assert.Equal(end - 3, timer.TimeEnd);
			// A 40-pixel drag and a plain tap leave the end where it was.
			s.Run("swipe ChestObject 0 40", "tap ChestObject");
			Assert.Equal(end - 3, timer.TimeEnd);
			Assert.DoesNotContain("Exception", s.Output);
		}

		[Fact]
		public void TheSkipVideoTakesThirtyMinutesOffAndAFailedOneNothing()
		{
			using var s = Seated();
			// 300 + 200 pays for silver, which makes this a 60-minute search.
			s.Profile.AddMoney(200);
			s.Run("call ChooseChestPopup UpgradeChest", "call ChooseChestPopup TakeChest", "wait 1");
			var timer = WorkTimer();
			double end = timer.TimeEnd;
			s.Run("call Location ShowSkipPopup");
			Assert.Equal("00:59:58", Text(s, "PopupSkipChest/TimeLeftText"));
			try
			{
				// The flag is static and shared by every session, so finally clears it even if the
				// run throws.
				Dordevel.DordevelPlugin.RewardedVideoFails = true;
				s.Run("call Location SkipBreeding", "wait 4");
			}
			finally
			{
				Dordevel.DordevelPlugin.RewardedVideoFails = false;
			}
			Assert.Equal(end, timer.TimeEnd);
			Assert.Contains("[Amplitude] Video_Failed {chestLevel: 1}", s.Output);
			s.Run("call Location SkipBreeding", "wait 2");
			// Two seconds after the watched video, the end hasn't moved yet, while the location
			// already reports 0 seconds left.
			Assert.Equal(end, timer.TimeEnd);
			Assert.Equal(0, ServiceLocator.Instance.LocationLoader.GetLocationController().GetLeftWorkTime());
			s.Run("wait 1.5");
			// 1.5 seconds later the end moves 1800 s earlier, and the saved timer holds that new
			// end too.
			Assert.Equal(end - 1800, timer.TimeEnd);
			Assert.Contains(Enumerable.Range(0, 10), i => PlayerPrefs.GetString("Timer " + i, "").Contains("\"_timeEnd\":" + (end - 1800).ToString(System.Globalization.CultureInfo.InvariantCulture)));
			s.Run("wait 2");
			// 3600 - 1800 minus the seconds played so far leaves 29:49 on both the popup and the
			// region timer.
			Assert.Equal("00:29:49", Text(s, "PopupSkipChest/TimeLeftText"));
			Assert.Equal("29:49", Text(s, "RegionTimer/TextTime"));
			Assert.DoesNotContain("Exception", s.Output);
		}

		/// <summary>How many times, in a minute of play, one of the cats goes to another place.</summary>
		private static int MovesInAMinute(Session s, params string[] names)
		{
			var cats = names.Select(n => s.Player.Find(n).GetComponent<LocationCat>()).ToArray();
			var nodes = cats.Select(c => c.GetNodeIndex()).ToArray();
			int moves = 0;
			// 120 samples half a second apart make one minute. Every sample also checks that the
			// cats are on distinct nodes between 0 and 9.
			for (int i = 0; i < 120; i++)
			{
				s.Run("wait 0.5");
				var now = cats.Select(c => c.GetNodeIndex()).ToArray();
				Assert.All(now, n => Assert.InRange(n, 0, 9));
				Assert.Equal(now.Length, now.Distinct().Count());
				// A cat counts as one move when its node differs from the previous sample.
				moves += now.Where((n, c) => n != nodes[c]).Count();
				nodes = now;
			}
			return moves;
		}

		[Fact]
		public void IdleCatsWanderOneEveryFiveSecondsAlsoAfterARestart()
		{
			using (var s = Seated())
			{
				s.Run("call ChooseChestPopup TakeChest", "wait 1");
				// One move every five seconds gives 12 a minute. 11 is also allowed, depending on
				// where the first move falls in the minute.
				Assert.InRange(MovesInAMinute(s, "Cat2"), 11, 12);
			}
			using var four = Seated(4);
			four.Run("call ChooseChestPopup TakeChest", "wait 1");
			// With two idle cats the total is still 11 to 12, so the rate is one cat every five
			// seconds, not each cat.
			Assert.InRange(MovesInAMinute(four, "Cat2", "Cat3"), 11, 12);
			using var again = four.Restart();
			again.Run("wait 6");
			Assert.True(again.Player.Find("Cat0").GetComponent<LocationCat>().IsWorking());
			// After the restart the search resumes (Cat0 is working) and the rate is unchanged, so
			// no extra wandering timer came back.
			Assert.InRange(MovesInAMinute(again, "Cat2", "Cat3"), 11, 12);
		}

		private static Chest Generate(Cat[] cats, int rarity)
		{
			var chest = new Chest();
			// A chest for location 0, built from the two given cats as the seated pair.
			chest.Initialize(0, cats[0], cats[1]);
			chest.GenerateValues(rarity);
			return chest;
		}

		[Fact]
		public void ChestValuesFollowTheTutorialStep()
		{
			using var s = new Session();
			var tutorial = ServiceLocator.Instance.TutorialController;
			var cats = ServiceLocator.Instance.ResourceLoader.GetLocation(0).CatsList;
			// Before any tutorial step is done, a wooden chest gives exactly one each of cats 0
			// and 1, with no coins and no repeats.
			var chest = Generate(cats, 0);
			Assert.Equal(new[] { cats[0], cats[1] }, chest.NewCats);
			Assert.Equal(new[] { 1, 1 }, chest.NumberOfNewCats);
			Assert.Empty(chest.NumberOfOldCats);
			Assert.Empty(chest.NumberOfMoney);
			s.Profile.UnlockCat(0, 0);
			s.Profile.UnlockCat(0, 1);
			tutorial.FinishStep(0);
			s.Profile.SetLocationPercent(0, 100);
			// After step 0, with both cats unlocked and the percent at 100, a gold chest gives
			// only 11 repeats of one of the pair.
			chest = Generate(cats, 2);
			Assert.Empty(chest.NumberOfNewCats);
			Assert.Empty(chest.NumberOfMoney);
			Assert.Equal(new[] { 11 }, chest.NumberOfOldCats);
			Assert.Contains(chest.OldCats[0], new[] { cats[0], cats[1] });
			tutorial.FinishStep(1);
			s.Profile.SetLocationPercent(0, -1000);
			// After step 1, even at -1000, the chest brings cat 2. The percent goes back to 0 and
			// the step then reads 3.
			chest = Generate(cats, 0);
			Assert.Equal(new[] { cats[2] }, chest.NewCats);
			Assert.Empty(chest.NumberOfOldCats);
			Assert.Empty(chest.NumberOfMoney);
			Assert.Equal(3, tutorial.CurrentStep());
			Assert.Equal(0, s.Profile.GetLocationPercent(0));
		}

		[Fact]
		public void ChestValuesPastTheTutorialFollowTheRarityAndThePityBonus()
		{
			using var s = Session.AfterTutorial();
			var cats = ServiceLocator.Instance.ResourceLoader.GetLocation(0).CatsList;
			var expected = new[] { (0, 5, 270, 330, 3, 4, 5), (500, 60, 360, 440, 6, 7, 15), (1000, 240, 450, 550, 9, 11, 20) };
			for (int rarity = 0; rarity < 3; rarity++)
			{
				var info = StaticValues.GetChestInfo(rarity);
				// The chest table has one row per rarity: price, minutes, coin range, repeat range
				// and new-cat chance.
				Assert.Equal(expected[rarity], (info.Price, info.Time, info.MinMoney, info.MaxMoney, info.MinOldCats, info.MaxOldCats, info.NewCatProbability));
				for (int i = 0; i < 20; i++)
				{
					s.Profile.SetLocationPercent(0, -1000);
					var chest = Generate(cats, rarity);
					Assert.Empty(chest.NumberOfNewCats);
					Assert.InRange(chest.NumberOfMoney.Single(), info.MinMoney, info.MaxMoney);
					Assert.InRange(chest.NumberOfOldCats.Single(), info.MinOldCats, info.MaxOldCats);
					Assert.Contains(chest.OldCats.Single(), new[] { cats[0], cats[1] });
					// A chest without a new cat raises the percent by 4 at every rarity, so -1000
					// becomes -996.
					Assert.Equal(-996, s.Profile.GetLocationPercent(0));
				}
			}
			// Only rarities 0 to 2 exist in the table.
			Assert.Throws<System.IndexOutOfRangeException>(() => StaticValues.GetChestInfo(3));
			PlayerPrefs.SetInt("Search Times", 7);
			// With "Search Times" at 7, a wooden chest brings the first locked cat, which is
			// cats[3] because 0 to 2 are unlocked.
			Assert.Equal(new[] { cats[3] }, Generate(cats, 0).NewCats);
			PlayerPrefs.SetInt("Search Times", 3);
			s.Profile.SetLocationPercent(0, 100);
			Assert.Equal(new[] { cats[3] }, Generate(cats, 0).NewCats);
			// A percent of 100 also brings that cat and resets the percent to 0.
			Assert.Equal(0, s.Profile.GetLocationPercent(0));
			for (int c = 3; c < 9; c++)
			{
				s.Profile.UnlockCat(0, c);
			}
			s.Profile.SetLocationPercent(0, 100);
			Assert.Empty(Generate(cats, 0).NumberOfNewCats);
			// With all nine cats unlocked, no new cat can come, so 100 just rises to 104.
			Assert.Equal(104, s.Profile.GetLocationPercent(0));
		}

		[Fact]
		public void PremiumChestsGiveTheNextCatsAndCoinsByRarityAndSaleChestsTheSpecialCats()
		{
			using var s = Session.AfterTutorial();
			var cats = ServiceLocator.Instance.ResourceLoader.GetLocation(0).CatsList;
			var special = ServiceLocator.Instance.SalesController.SpecialCats;
			Chest Premium(int rarity)
			{
				var chest = new Chest();
				// A premium chest has no seated pair.
				chest.Initialize(0, null, null);
				chest.GeneratePremiumValues(rarity);
				return chest;
			}
			Assert.Equal(new[] { cats[3] }, Premium(0).NewCats);
			Assert.Equal(new[] { cats[3], cats[4] }, Premium(1).NewCats);
			var gold = Premium(2);
			Assert.Equal(new[] { cats[3], cats[4], cats[5], cats[6] }, gold.NewCats);
			Assert.Equal(4, gold.NumberOfNewCats.Length);
			Assert.Empty(gold.NumberOfOldCats);
			// Coins for premium rarities 0 to 4 in order. Rarities 3 and 4 are the sale chests and
			// give one special cat each.
			Assert.Equal(new[] { 500, 1500, 4500, 1500, 2500 }, Enumerable.Range(0, 5).Select(r => Premium(r).NumberOfMoney.Single()));
			Assert.Equal(new[] { special[0] }, Premium(3).NewCats);
			Assert.Equal(new[] { special[1] }, Premium(4).NewCats);
			for (int c = 3; c < 8; c++)
			{
				s.Profile.UnlockCat(0, c);
			}
			// Gold gives up to four next locked cats. With cats 3 to 7 unlocked, only cat 8 is
			// left.
			Assert.Equal(new[] { cats[8] }, Premium(2).NewCats);
			s.Profile.UnlockCat(0, 8);
			Assert.Empty(Premium(0).NumberOfNewCats);
			s.Profile.UnlockSpecialCat(0);
			Assert.Empty(Premium(3).NumberOfNewCats);
			Assert.Equal(new[] { special[1] }, Premium(4).NewCats);
		}

		[Fact]
		public void AFreeGridPlaceIsNeverATakenOneAndNoneIsLeftWhenAllTenAreTaken()
		{
			using var s = new Session();
			var grid = new LocationGrid();
			grid.InitializeNodes();
			var cats = new List<LocationCat>();
			// For each count of placed cats from 0 to 9, fifty draws check that no taken node
			// comes back, and then one more cat takes a free node.
			for (int count = 0; count < 10; count++)
			{
				for (int i = 0; i < 50; i++)
				{
					int node = grid.GetFreeNode(cats);
					Assert.InRange(node, 0, 9);
					Assert.DoesNotContain(node, cats.Select(c => c.GetNodeIndex()));
				}
				var cat = new GameObject("Cat" + count).AddComponent<LocationCat>();
				cat.SetNodeIndex(grid.GetFreeNode(cats));
				cats.Add(cat);
			}
			// All ten nodes are taken, so -1 is returned.
			Assert.Equal(-1, grid.GetFreeNode(cats));
			int left = cats[4].GetNodeIndex();
			cats[4].SetNodeIndex(-1);
			// Freeing one cat's node (by setting its index to -1) makes that node the only free
			// one, so it is returned exactly.
			Assert.Equal(left, grid.GetFreeNode(cats));
		}
	}
}
