/*
 * Connects the location to the reward display. It builds a Chest for a normal or premium search
 * and hands it to FinalSlide. It also tracks active RewardItems and saves each pending reward in
 * numbered "reward item" slots in SPlayerPrefs. LoadAllRewards, run from Inititialize, grants
 * rewards still left in those slots. When the last active reward finishes, it shows an ad and ends
 * the final slide.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardController : MonoBehaviour
{
	public FinalRewards FinalSlide;

	private LocationController _controller;
	private int _locationID;
	private Cat[] _cats;
	private TutorialController _tutorial;
	private List<RewardItem> _activeRewards = new List<RewardItem>();

	public void Inititialize(LocationController controller, int location, Cat[] cats)
	{
		_controller = controller;
		_locationID = location;
		_cats = cats;
		_tutorial = ServiceLocator.Instance.TutorialController;
		LoadAllRewards();
	}

	/// <summary>
	/// FinishReward later reads the returned slot back from item.Index.
	/// </summary>
	public int AddReward(RewardItem item)
	{
		_activeRewards.Add(item);
		// The slot is the first one no pending item holds (of any location), so no saved item is
		// overwritten and FinishReward frees it for the next.
		var slot = 0;
		while (SPlayerPrefs.HasKey($"reward item {slot} type"))
		{
			slot++;
		}
		SPlayerPrefs.SetInt($"reward item {slot} type", (int) item.TypeOfReward);
		SPlayerPrefs.SetInt($"reward item {slot} amount", item.GetAmount());
		SPlayerPrefs.SetInt($"reward item {slot} location", _locationID);
		return slot;
	}
	
	/// <summary>
	/// Frees the item's slot. When no active rewards remain, shows an ad and, unless the slide is
	/// already finishing, calls Finish after 2s.
	/// </summary>
	public void FinishReward(RewardItem item)
	{
		var slot = item.Index;
		
		SPlayerPrefs.DeleteKey($"reward item {slot} type");
		SPlayerPrefs.DeleteKey($"reward item {slot} amount");
		SPlayerPrefs.DeleteKey($"reward item {slot} location");

		_activeRewards.Remove(item);

		if (_activeRewards.Count == 0)
		{
			ServiceLocator.Instance.AdsController.ShowAd();
			if (!FinalSlide.Finished)
			{
				LeanTween.delayedCall(2, () =>
				{
					FinalSlide.Finish();
				});
			}
		}
	}

	public int GetActiveRewardsCount()
	{
		return _activeRewards.Count;
	}
	
	public void LoadAllRewards()
	{
		// Only slots 0 to 4 are read.
		for (int i = 0; i < 5; i++)
		{
			if (!SPlayerPrefs.HasKey($"reward item {i} type"))
			{
				continue;
			}
			var type = SPlayerPrefs.GetInt($"reward item {i} type");
			var amount = SPlayerPrefs.GetInt($"reward item {i} amount");
			var location = SPlayerPrefs.GetInt($"reward item {i} location");
			// Type 0 rewards are granted whatever location saved them. Other types are granted
			// only in their own location.
			if (type != 0 && location != _locationID)
			{
				continue;
			}
			switch ((RewardItem.RewardType) type)
			{
				case RewardItem.RewardType.Money:
					ServiceLocator.Instance.Profile.AddMoney(amount);
					break;
				// Unlocks the next locked cat of the currently loaded location. If none remain,
				// nothing is granted but the slot is still cleared.
				case RewardItem.RewardType.NewCat:
					var locationID = ServiceLocator.Instance.LocationLoader.GetLocationId();
					var catCount = ServiceLocator.Instance.ResourceLoader.GetLocation(locationID).CatsList.Length;
					var unlockedCount = 0;
					for (int k = 0; k < catCount; k++)
					{
						if (ServiceLocator.Instance.Profile.IsCatUnlocked(locationID, k))
						{
							unlockedCount++;
						}
					}
					if (unlockedCount == catCount)
					{
						break;
					}
					ServiceLocator.Instance.Profile.UnlockCat(locationID, unlockedCount);
					ServiceLocator.Instance.Profile.AddCats(locationID, unlockedCount, 1);
					// Example: with 5 cats and 4 unlocked, index 4 is unlocked, which is the last
					// one. For location ids below 3, that unlocks the next location and rebuilds
					// the map.
					var unlockedLastCat = unlockedCount == ServiceLocator.Instance.ResourceLoader.GetLocation(locationID).CatsList.Length - 1;
					if (unlockedLastCat && locationID < 3)
					{
						ServiceLocator.Instance.Profile.UnlockLocation(locationID + 1);
						ServiceLocator.Instance.LocationLoader.GetMapController().Builder.Build();
					}

					break;
			}
			
			SPlayerPrefs.DeleteKey($"reward item {i} type");
			SPlayerPrefs.DeleteKey($"reward item {i} amount");
			SPlayerPrefs.DeleteKey($"reward item {i} location");
		}
	}

	public void ForceFinishRewards()
	{
		foreach (var reward in _activeRewards)
		{
			reward.ForceFinishReward();
		}
		_activeRewards.Clear();
	}

	/// <summary>
	/// Ids below 10 index this location's cats. Higher ids select SpecialCats[0] if the CatID
	/// matches, otherwise SpecialCats[1].
	/// </summary>
	public void GetReward(int catId1, int catId2, int rarity)
	{
		var chest = new Chest();
		
		Cat cat1, cat2;
		if (catId1 < 10)
		{
			cat1 = _cats[catId1];
		}
		else
		{
			cat1 = catId1 == ServiceLocator.Instance.SalesController.SpecialCats[0].CatID ? ServiceLocator.Instance.SalesController.SpecialCats[0] : ServiceLocator.Instance.SalesController.SpecialCats[1];
		}
		if (catId2 < 10)
		{
			cat2 = _cats[catId2];
		}
		else
		{
			cat2 = catId2 == ServiceLocator.Instance.SalesController.SpecialCats[0].CatID ? ServiceLocator.Instance.SalesController.SpecialCats[0] : ServiceLocator.Instance.SalesController.SpecialCats[1];
		}
		
		chest.Initialize(_locationID, cat1, cat2);
		chest.GenerateValues(rarity);

		FinalSlide.Initialize(chest, rarity);
		// Counted after GenerateValues, so the chest's SearchTimes check sees the total from
		// before this search.
		_tutorial.CountSearchtime();
		FinalSlide.Show();
	}

	public void GetPremiumReward(int rarity)
	{
		var chest = new Chest();
		
		chest.Initialize(_locationID, null, null);
		chest.GeneratePremiumValues(rarity);
		
		FinalSlide.Initialize(chest, rarity);
		FinalSlide.Show();
	}

	public void Close()
	{
		_controller.FinishRewards();
	}
}
