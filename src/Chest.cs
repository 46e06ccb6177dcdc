/*
 * Works out what one chest holds for the current location. The rewards are kept as parallel
 * arrays: cats, their counts, and a one-slot money array. Call Initialize first. Then call
 * GenerateValues for a normal search or GeneratePremiumValues for a premium one, and give the
 * chest to FinalRewards. FinalRewards builds one reward item per entry, summing the three
 * count-array lengths. GenerateValues ends by calling CheckTutorial, whose tutorial-step overrides
 * replace the random results.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chest
{
	/// <summary>
	/// Paired by index with NumberOfNewCats, and OldCats with NumberOfOldCats. The length of each
	/// count array is what decides how many items are shown.
	/// </summary>
	public Cat[] NewCats = null;
	public Cat[] OldCats = null;
	public int[] NumberOfNewCats = new int[0];
	public int[] NumberOfOldCats = new int[0];
	/// <summary>
	/// A length of 1 means a coin reward of NumberOfMoney[0]. A length of 0 means no coins.
	/// </summary>
	public int[] NumberOfMoney = new int[1];
	
	/// <summary>
	/// Counts the location's unlocked cats. It grows during generation and starts at zero on each
	/// new Chest.
	/// </summary>
	private int _unlockedCount = 0;
	private int _locationId;

	private Cat _cat1;
	private Cat _cat2;

	/// <summary>
	/// Parallel to NamesEn, position by position.
	/// </summary>
	public static string[] NamesRu = new string[]
	{
		"ДЕРЕВЯННЫЙ СУНДУК",
		"СЕРЕБРЯНЫЙ СУНДУК",
		"ЗОЛОТОЙ СУНДУК"
	};
	
	public static string[] NamesEn = new string[]
	{
		"WOODEN CHEST",
		"SILVER CHEST",
		"GOLDEN CHEST"
	};

	/// <summary>
	/// cat1 and cat2 are the two candidates for the old-cat reward. The premium path passes null
	/// for both.
	/// </summary>
	public void Initialize(int locationId, Cat cat1, Cat cat2)
	{
		_locationId = locationId;
		_cat1 = cat1;
		_cat2 = cat2;
	}
	
	public void GenerateValues(int rare)
	{
		var cats = ServiceLocator.Instance.ResourceLoader.GetLocation(_locationId).CatsList;
		var profile = ServiceLocator.Instance.Profile;
		// The next locked cat is taken as cats[_unlockedCount]. This assumes cats are unlocked in
		// list order.
		for (int i = 0; i < cats.Length; i++)
		{
			if (profile.IsCatUnlocked(_locationId, i))
			{
				_unlockedCount++;
			}
		}
		// With 3 of 5 unlocked, maxCat is cats[3]. With all unlocked it falls back to cats[0], and
		// the new-cat list is cleared further down.
		var maxCat = cats[0];
		if (_unlockedCount < cats.Length)
		{
			maxCat = cats[_unlockedCount];
		}
		// Random.Range(0, 100) returns 0..99, so each candidate has a 50% chance.
		var cat = Random.Range(0, 100) >= 50 ? _cat1 : _cat2;

		// The bonus is the location's stored pity bonus plus 20 for each unlocked special cat.
		var percents = ServiceLocator.Instance.Profile.GetLocationPercent(_locationId);
		percents += ServiceLocator.Instance.Profile.IsSpecialCatUnlocked(0) ? 20 : 0;
		percents += ServiceLocator.Instance.Profile.IsSpecialCatUnlocked(1) ? 20 : 0;

		var chestInfo = StaticValues.GetChestInfo(rare);
		NumberOfMoney[0] = Random.Range(chestInfo.MinMoney, chestInfo.MaxMoney);
		
		// Example: NewCatProbability 30 and bonus 24 means rolls 0..54 succeed, a 55% chance.
		var newCat = Random.Range(0, 100) <= chestInfo.NewCatProbability + percents;
		if (ServiceLocator.Instance.TutorialController.CurrentStep() == 1)
		{
			newCat = false;
		}
		if (ServiceLocator.Instance.TutorialController.CurrentStep() == 2)
		{
			newCat = true;
		}
		// Forces a new cat on the seventh search when exactly three cats are unlocked. SearchTimes
		// is read before RewardController counts this search.
		if (ServiceLocator.Instance.TutorialController.SearchTimes() == 7 && _unlockedCount == 3)
		{
			newCat = true;
		}
		if (newCat)
		{
			NumberOfNewCats = new int[1];
			NumberOfNewCats[0] = 1;
			NewCats = new []
			{
				maxCat
			};
		}
		// There is always exactly one old-cat entry. Both range bounds are MaxOldCats, so the
		// count is that value.
		NumberOfOldCats = new int[1];
		NumberOfOldCats[0] = Random.Range(chestInfo.MaxOldCats, chestInfo.MaxOldCats);
		OldCats = new[]
		{
			cat
		};
		
		CheckTutorial();
		
		// Runs after CheckTutorial, so a fully unlocked location never grants a new cat, whatever
		// was rolled.
		if (_unlockedCount >= cats.Length)
		{
			NumberOfNewCats = new int[0];
		}
		// The pity bonus resets on a new cat and otherwise grows by 4; the special-cat bonus is not
		// stored.
		if (NumberOfNewCats.Length != 0)
		{
			ServiceLocator.Instance.Profile.SetLocationPercent(_locationId, 0);
		}
		else
		{
			ServiceLocator.Instance.Profile.SetLocationPercent(_locationId, profile.GetLocationPercent(_locationId) + 4);
		}
		// CatNum is the cat total after this chest. PlayerMoney is the balance this chest would
		// give, and is sent only when coins remain.
		var param = new Dictionary<string, object>();
		param.Add("CatNum", _unlockedCount + NumberOfNewCats.Length);
		if (NumberOfMoney.Length == 1)
		{
			param.Add("PlayerMoney", ServiceLocator.Instance.Profile.CurrentMoney() + NumberOfMoney[0]);
		}
		Amplitude.Instance.logEvent("Search_Finished", param);
	}

	/// <summary>
	/// Premium chests reset money and old cats. Rarities 0, 1 and 2 grant the next 1, 2 or 4 locked
	/// cats, capped by how many remain. Rarities 3 and 4 grant fixed coins plus a special cat if it
	/// is not already owned. The new-cat count entries stay 0; FinalRewards uses only the array
	/// length.
	/// </summary>
	public void GeneratePremiumValues(int rarity)
	{
		NumberOfMoney = new int[1];
		NumberOfOldCats = new int[0];
		var cats = ServiceLocator.Instance.ResourceLoader.GetLocation(_locationId).CatsList;
		var profile = ServiceLocator.Instance.Profile;
		for (int i = 0; i < cats.Length; i++)
		{
			if (profile.IsCatUnlocked(_locationId, i))
			{
				_unlockedCount++;
			}
		}
		if (rarity == 0)
		{
			// With 5 cats and 4 unlocked, rarity 2 gives Min(4, 1) = 1, which is cats[4].
			var count = Mathf.Min(1, cats.Length - _unlockedCount);
			NumberOfNewCats = new int[count];
			NewCats = new Cat[count];
			for (int i = 0; i < count; i++)
			{
				NewCats[i] = cats[_unlockedCount + i];
			}
			NumberOfMoney[0] = StaticValues.GetPremiumReward(rarity);
		}
		if (rarity == 1)
		{
			NumberOfMoney[0] = StaticValues.GetPremiumReward(rarity);
			var count = Mathf.Min(2, cats.Length - _unlockedCount);
			NumberOfNewCats = new int[count];
			NewCats = new Cat[count];
			for (int i = 0; i < count; i++)
			{
				NewCats[i] = cats[_unlockedCount + i];
			}
		}
		if (rarity == 2)
		{
			NumberOfMoney[0] = StaticValues.GetPremiumReward(rarity);
			var count = Mathf.Min(4, cats.Length - _unlockedCount);
			NumberOfNewCats = new int[count];
			NewCats = new Cat[count];
			for (int i = 0; i < count; i++)
			{
				NewCats[i] = cats[_unlockedCount + i];
			}
		}
		if (rarity == 3)
		{
			NumberOfMoney[0] = 1500;
			if (!ServiceLocator.Instance.Profile.IsSpecialCatUnlocked(0))
			{
				NumberOfNewCats = new int[1];
				NewCats = new[]
				{
					ServiceLocator.Instance.SalesController.SpecialCats[0]
				};
			}
		}
		if (rarity == 4)
		{
			NumberOfMoney[0] = 2500;
			if (!ServiceLocator.Instance.Profile.IsSpecialCatUnlocked(1))
			{
				NumberOfNewCats = new int[1];
				NewCats = new[]
				{
					ServiceLocator.Instance.SalesController.SpecialCats[1]
				};
			}
		}
	}

	/// <summary>
	/// Tutorial step 0 yields just the location's first two cats. Step 1 yields just the old cat.
	/// Step 2 yields just the new cat and advances the tutorial to step 3.
	/// </summary>
	public void CheckTutorial()
	{
		var controller = ServiceLocator.Instance.TutorialController;
		if (controller.CurrentStep() == 0)
		{
			NumberOfNewCats = new int[2];
			NumberOfOldCats = new int[0];
			NumberOfMoney = new int[0];
			var cats = ServiceLocator.Instance.ResourceLoader.GetLocation(_locationId).CatsList;
			NumberOfNewCats[0] = 1;
			NumberOfNewCats[1] = 1;
			NewCats = new[] {cats[0], cats[1]};
		}

		if (controller.CurrentStep() == 1)
		{
			NumberOfNewCats = new int[0];
			NumberOfMoney = new int[0];
		}

		if (controller.CurrentStep() == 2)
		{
			NumberOfOldCats = new int[0];
			NumberOfMoney = new int[0];
			controller.FinishStep(2);
			controller.StartStep(3);
		}
	}
}
