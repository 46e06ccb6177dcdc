/*
 * Plays the game through a Session of player commands (wait, drag, tap, call, enter and exit of a
 * cell, away for seconds off the clock) and checks which objects are shown, the texts of UI
 * elements and the saved profile. Shared helpers start a chest search in location 0, step through
 * a chest's reward slide and scratch ticket cells. Money checks start from the profile's 300
 * coins, which the shop test shows untouched. Restart hands a profile, and the PlayerPrefs key
 * "premiumChest" that marks an undelivered premium chest, on to a fresh session.
 */
using System.Collections.Generic;
using System.Linq;
using Minigame.Scratch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The jobs inside a location: minigames, the location map, the next location, the daily reward, the shop, the premium chest.</summary>
	public class LocationTests
	{
		/// <summary>
		/// Reads the text of the UI Text component on the object the player finds under this name
		/// or path.
		/// </summary>
		private static string Text(Session s, string name)
		{
			return s.Player.Find(name).GetComponent<Text>().text;
		}

		/// <summary>Past the tutorial in location 0: Cat0 and Cat1 seated, a wooden chest's search (5 min) running.</summary>
		private static Session Searching()
		{
			var s = Session.AfterTutorial();
			s.Run("wait 6", "drag Cat0 Chair0", "drag Cat1 Chair1", "wait 1", "call ChooseChestPopup TakeChest", "wait 3");
			return s;
		}

		/// <summary>The reward slide: shows each item, pays out, then takes every item as the player taps them.</summary>
		private static void CollectChest(Session s)
		{
			// Six ShowNext calls, 1.5 s apart, step the slide through. Each item is then tapped
			// until it is no longer shown, at most five times, so an item that never leaves cannot
			// hang the loop.
			for (int i = 0; i < 6; i++)
			{
				s.Run("call FinalSlide ShowNext", "wait 1.5");
			}
			foreach (var item in new[] { "NewCatItem", "OldCatItem", "CoinsItem" })
			{
				for (int n = 0; n < 5 && s.Shows(item); n++)
				{
					s.Run("tap " + item, "wait 2.5");
				}
			}
			s.Run("wait 4");
		}

		private static Card[] Cards(Session s)
		{
			return s.Player.Find("CardsGame").GetComponentsInChildren<Card>();
		}

		/// <summary>Scratches the cells, each a moment under the finger, and waits for the result panel.</summary>
		private static string Scratch(Session s, IEnumerable<int> cells)
		{
			foreach (var cell in cells)
			{
				s.Run("enter Cell" + cell, "wait 0.2", "exit Cell" + cell);
			}
			s.Run("wait 5");
			return Text(s, "RewardAmount");
		}

		private static int[] Winners(Session s)
		{
			var ticket = s.Player.Find("ScratchTicket").GetComponent<ScratchMiniGame>();
			// A winning cell is one whose value sprite is ValueSprites[1]; the scratch tests pick
			// their cells by these indexes.
			return Enumerable.Range(0, ticket.Values.Length).Where(i => ticket.Values[i].sprite == ticket.ValueSprites[1]).ToArray();
		}

		[Fact]
		public void CardsMinigamePaysItsRewardIntoTheBalance()
		{
			using var s = Searching();
			s.Run("tap MinigameBubble", "wait 1");
			Assert.Equal("Cards", Text(s, "StartMinigamePanel/NameText"));
			s.Run("call StartMinigamePanel Play", "wait 3");
			// Cards are grouped by Type, and the first and last card of each group are tapped in
			// turn, so every pair is matched and the game ends.
			foreach (var pair in Cards(s).GroupBy(c => c.Type))
			{
				s.Run("tap " + pair.First().name, "tap " + pair.Last().name);
			}
			s.Run("wait 5");
			Assert.False(s.Shows("CardsGame"));
			Assert.Equal("50", Text(s, "RewardAmount"));
			s.Run("call FinishMinigamePopup Hide", "wait 2", "tap CoinsReward", "wait 4");
			// 300 coins at the start plus the 50 reward gives 350, in the profile and in the
			// scene's money text.
			Assert.Equal(350, s.Profile.CurrentMoney());
			Assert.Equal("350", ServiceLocator.Instance.SceneController.MoneyText.text);
		}

		[Fact]
		public void CardsMatchedPairsStayOpenAndMissesFlipBack()
		{
			using var s = Searching();
			s.Run("call Location RunMinigame 0 2", "call StartMinigamePanel Play", "wait 3");
			var pairs = Cards(s).GroupBy(c => c.Type).Select(g => g.ToArray()).ToArray();
			// a and b come from different pairs, so tapping them is a miss.
			Card a = pairs[0][0], b = pairs[1][0];
			s.Run("tap " + a.name, "tap " + b.name);
			// The first card shows its front at once; a second later both missed cards are back
			// face down and neither counts as opened.
			Assert.Equal(a.FrontImage, a.GetComponent<SpriteRenderer>().sprite);
			s.Run("wait 1");
			Assert.NotEqual(a.FrontImage, a.GetComponent<SpriteRenderer>().sprite);
			Assert.NotEqual(b.FrontImage, b.GetComponent<SpriteRenderer>().sprite);
			Assert.False(a.Opened || b.Opened);

			s.Run("tap " + pairs[0][0].name, "tap " + pairs[0][1].name, "wait 1");
			Assert.True(pairs[0][0].Opened && pairs[0][1].Opened);
			Assert.Equal(pairs[0][1].FrontImage, pairs[0][1].GetComponent<SpriteRenderer>().sprite);
			// A tap on a matched card is no first card of a pair: the next two still match.
			s.Run("tap " + pairs[0][0].name, "tap " + pairs[1][0].name, "tap " + pairs[1][1].name, "wait 1");
			Assert.True(pairs[1][0].Opened && pairs[1][1].Opened);
			// Two matched pairs leave other pairs still closed, so the game stays up and no finish
			// popup is shown.
			Assert.True(s.Shows("CardsGame"));
			Assert.False(s.Shows("FinishMinigamePopup"));
		}

		[Fact]
		public void ScratchTicketPaysForTheWinnersScratched()
		{
			using var s = Searching();
			s.Run("call MinigameBubble SetIndex 1", "tap MinigameBubble", "wait 1");
			Assert.Equal("Scratch", Text(s, "StartMinigamePanel/NameText"));
			s.Run("call StartMinigamePanel Play", "wait 1.2");
			// After 1.2 s the ticket has slid in to x = 0, the point from which scratches count.
			Assert.Equal(0f, s.Player.Find("ScratchTicket").transform.position.x);
			var winners = Winners(s);
			var blanks = Enumerable.Range(0, 9).Except(winners);
			// Two blanks and one winner pay "50".
			Assert.Equal("50", Scratch(s, blanks.Take(2).Append(winners[0])));
			Assert.False(s.Shows("ScratchTicket"));
			s.Run("call FinishMinigamePopup Hide", "wait 2", "tap CoinsReward", "wait 4");
			Assert.Equal(350, s.Profile.CurrentMoney());
		}

		[Fact]
		public void ScratchPayoutTableAndItsLimitOfThreeCells()
		{
			using var s = Searching();
			var payouts = new List<string>();
			// won is the number of winners among the three cells that count; the fourth scratch
			// checks the limit.
			foreach (var won in new[] { 0, 2, 3 })
			{
				s.Run("call Location RunMinigame 1 2", "call StartMinigamePanel Play");
				var winners = Winners(s);
				var blanks = Enumerable.Range(0, 9).Except(winners).ToArray();
				// Before the ticket has slid in, a scratch claims nothing.
				s.Run("enter Cell" + winners[2], "exit Cell" + winners[2], "wait 1.2");
				// A fourth cell, a winner not yet scratched where there is one, is past the limit.
				var cells = winners.Take(won).Concat(blanks.Take(3 - won)).Append(won < 3 ? winners[2] : blanks[0]);
				payouts.Add(Scratch(s, cells));
				s.Run("call FinishMinigamePopup Hide", "wait 1");
			}
			// 0 winners pay 25, 2 pay 500 and 3 pay 3000. For won 0 and 2 the fourth cell is an
			// unscratched winner, so these payouts show it added nothing.
			Assert.Equal(new[] { "25", "500", "3000" }, payouts);
		}

		[Fact]
		public void LocationMapShowsTheCollectedPieces()
		{
			using var s = Session.AfterTutorial(4);
			s.Run("wait 6", "call Location ShowMap", "wait 1");
			// Cats 0 to 3 collected the pieces MapSequence[0..3] = 4, 0, 8, 2.
			var shown = Enumerable.Range(0, 9).Where(i => s.Shows("MapScreen/MapPiece" + i));
			// Where runs over 0..8 in order, so the pieces 4, 0, 8, 2 come out sorted as 0, 2, 4,
			// 8.
			Assert.Equal(new[] { 0, 2, 4, 8 }, shown);
			Assert.True(s.Shows("BackFromMap"));
			s.Run("call Location HideMap", "wait 1");
			Assert.False(s.Shows("MapScreen"));
			Assert.True(s.Shows("LocationProgress"));
		}

		[Fact]
		public void NinthCatOffersTheNextLocationAndGoingThereLoadsIt()
		{
			using var s = Session.AfterTutorial(8);
			// "wait 301" lets the 300 s wooden chest search finish before TakeReward claims it.
			s.Run("wait 6", "drag Cat0 Chair0", "drag Cat1 Chair1", "wait 1", "call ChooseChestPopup TakeChest", "wait 301", "call Location TakeReward", "wait 2");
			CollectChest(s);
			// The chest gives cat 8, the ninth of location 0, which opens location 1, offered as
			// "Beach".
			Assert.True(s.Profile.IsCatUnlocked(0, 8));
			Assert.True(s.Profile.IsLocationOpened(1));
			Assert.Equal("Beach", Text(s, "NextLocationName"));
			s.Run("call PopupNewLocation Hide", "call Location GoToNextLocation", "wait 4", "call MapController GoToLocation", "wait 6");
			Assert.Equal(1, ServiceLocator.Instance.LocationLoader.GetLocationId());
			Assert.Equal("2/9", Text(s, "LocationProgressText"));
		}

		[Fact]
		public void NinthCatOfTheLastLocationShowsTheFinishScreen()
		{
			using var first = Session.AfterTutorial(9, true);
			// Locations 1 to 3 are opened, 1 and 2 with all nine cats and 3 with cats 0 to 7 only,
			// so the last location lacks one cat; Restart then starts a session on this profile.
			for (int l = 1; l < 4; l++)
			{
				first.Profile.UnlockLocation(l);
				for (int c = 0; c < (l == 3 ? 8 : 9); c++)
				{
					first.Profile.UnlockCat(l, c);
				}
			}
			using var s = first.Restart();
			s.Run("wait 3", "call MapController CenterTo 3", "wait 2", "call MapController GoToLocation", "wait 8", "call Screens ShowShop", "wait 1");
			ServiceLocator.Instance.SceneController.ShopInApp.GivePremiumChest(0);
			s.Run("wait 4");
			CollectChest(s);
			Assert.True(s.Profile.IsCatUnlocked(3, 8));
			// Location 3 has no next location, so its ninth cat brings FinalPlaceholder instead of
			// PopupNewLocation.
			Assert.True(s.Shows("FinalPlaceholder"));
			Assert.False(s.Shows("PopupNewLocation"));
		}

		[Fact]
		public void DailyRewardPaysTheDaysCoins()
		{
			using var s = Session.AfterTutorial();
			// 66 s into the game no daily reward is offered.
			s.Run("wait 6", "wait 60");
			Assert.False(s.Shows("DailyRewardPopup"));
			// After 86400 s away the popup offers 100 coins, and claiming them takes the balance
			// from 300 to 400.
			s.Run("away 86400", "wait 4");
			Assert.True(s.Shows("ClaimButton"));
			Assert.Equal("100", Text(s, "CurrentReward"));
			s.Run("call DailyRewardPopup Take", "wait 2", "tap CoinsReward", "wait 4");
			Assert.False(s.Shows("DailyRewardPopup"));
			Assert.Equal(400, s.Profile.CurrentMoney());
		}

		[Fact]
		public void DailyStreakGrowsToTheChestDayAndRestartsAfterTwoDaysAway()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 6");
			var offers = new List<string>();
			// Six claims, one a day (one after a day and a half), then more than two days away.
			foreach (var away in new[] { 86401, 86401, 129600, 86401, 86401, 86401, 200000 })
			{
				s.Run("away " + away, "wait 4");
				// The chest day shows no CurrentReward text, so it is recorded as "chest".
				offers.Add(s.Shows("CurrentReward") ? Text(s, "CurrentReward") : "chest");
				s.Run("call DailyRewardPopup Take", "wait 3");
				if (s.Shows("CoinsReward"))
				{
					s.Run("tap CoinsReward", "wait 4");
				}
				if (s.Shows("FinalSlide"))
				{
					CollectChest(s);
				}
			}
			// Days 1 to 4 pay 100 to 400 and day 5 is the chest. The claim a day after the chest
			// is back at 100, and so is the one after more than two days away.
			Assert.Equal(new[] { "100", "200", "300", "400", "chest", "100", "100" }, offers);
			// The chest day's chest unlocked cat 3 of location 0.
			Assert.True(s.Profile.IsCatUnlocked(0, 3));
		}

		[Fact]
		public void ShopShowsPricesAndItsPurchasesGrantNothingUnpaid()
		{
			using var s = Session.AfterTutorial();
			s.Run("wait 6", "call Screens ShowShop", "wait 2");
			Assert.Equal(new[] { "$0.99", "$4.99", "$9.99" }, new[] { Text(s, "PriceText0"), Text(s, "PriceText1"), Text(s, "PriceText2") });
			Assert.Contains("[Store] purchase chest1: not paid", s.Run("call ShopInApp BuyInApp 0"));

			var shop = ServiceLocator.Instance.SceneController.ShopInApp;
			shop.GetComponentInChildren<PopupPremiumChest>(true).Show(1);
			s.Run("wait 1");
			Assert.Equal("$4.99", Text(s, "PopupPremiumChest/PopupBody/PriceText"));
			Assert.Equal("+1500", Text(s, "RewardCoinsText"));
			Assert.Contains("[Store] purchase chest2: not paid", s.Run("call PopupPremiumChest Buy", "wait 1"));
			Assert.False(s.Shows("PopupPremiumChest"));

			// The warning popup is given the purchase of item 2 as its action, and BuyAnyway runs
			// it.
			shop.PopupWarning.Show(() => shop.BuyInApp(2));
			Assert.Contains("[Store] purchase chest3: not paid", s.Run("call PopupWarning BuyAnyway", "wait 1"));
			s.Run("wait 4");
			// None of the three unpaid purchases changed anything: money stays 300, cat 3 stays
			// locked, no premium chest is pending and no reward slide opens.
			Assert.Equal(300, s.Profile.CurrentMoney());
			Assert.False(s.Profile.IsCatUnlocked(0, 3));
			Assert.False(PlayerPrefs.HasKey("premiumChest"));
			Assert.False(s.Shows("FinalSlide"));
		}

		[Fact]
		public void PremiumChestIsDeliveredOverARunningSearch()
		{
			using var s = Searching();
			s.Run("call Screens ShowShop", "wait 1");
			// GivePremiumChest hands the chest over directly, as a paid purchase would, without
			// the store.
			ServiceLocator.Instance.SceneController.ShopInApp.GivePremiumChest(1);
			s.Run("wait 4");
			CollectChest(s);
			Assert.True(s.Profile.IsCatUnlocked(0, 3) && s.Profile.IsCatUnlocked(0, 4));
			// 300 coins plus the 1500 that the shop lists for chest 1 gives 1800.
			Assert.Equal(1800, s.Profile.CurrentMoney());
			Assert.False(PlayerPrefs.HasKey("premiumChest"));
			// The search goes on with its chest back.
			Assert.True(s.Shows("ChestObject"));
			Assert.True(s.Profile.IsLocationInProgress(0));
			// The search resumes with between 200 and 290 of its 300 s left.
			Assert.InRange(ServiceLocator.Instance.LocationLoader.GetLocationController().GetLeftWorkTime(), 200, 290);
		}

		[Fact]
		public void PremiumChestGoesToTheFirstUnfinishedLocationAndSurvivesARestart()
		{
			using var first = Session.AfterTutorial(9, true);
			first.Run("wait 3", "call MapController CenterTo 0", "wait 2", "call MapController GoToLocation", "wait 8", "call Screens ShowShop", "wait 1");
			ServiceLocator.Instance.SceneController.ShopInApp.GivePremiumChest(0);
			first.Run("wait 1");
			// Location 0 already has all its cats, so the game moves to location 1 and the chest
			// stays pending under "premiumChest".
			Assert.Equal(1, ServiceLocator.Instance.LocationLoader.GetLocationId());
			Assert.True(PlayerPrefs.HasKey("premiumChest"));

			// Quit before it is paid: the next start delivers it in location 1.
			using var s = first.Restart();
			s.Run("wait 3", "call MapController CenterTo 1", "wait 2", "call MapController GoToLocation", "wait 8");
			CollectChest(s);
			// Delivered in location 1, the chest unlocks cat 2 but not cat 3, and the pending key
			// is removed.
			Assert.True(s.Profile.IsCatUnlocked(1, 2));
			Assert.False(s.Profile.IsCatUnlocked(1, 3));
			Assert.Equal(800, s.Profile.CurrentMoney());
			Assert.False(PlayerPrefs.HasKey("premiumChest"));
		}
	}
}
