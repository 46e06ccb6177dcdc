/*
 * Holds fixed game-balance numbers: per-rarity chest tables, premium chest names and rewards,
 * minigame rewards and a few constants. The chest tables are indexed by rarity 0 to 2, and any
 * other index throws an IndexOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticValues
{
	/// <summary>
	/// Cache of built ChestInfo objects, one slot per rarity.
	/// </summary>
	static ChestInfo[] _chestInfoDump = new ChestInfo[3];
	static int[] _baseChestPrice = {0, 500, 1000 }, 
	_baseChestMoney = { 300, 400, 500 }, 
	_baseChestOldCats = { 4, 7, 10 }, 
	_baseChestNewCatProbability = { 5, 15, 20 }, 
	_baseChestTime = { 5, 60, 240 },
    _basePremiumChestReward = {500, 1500, 4500};

    static string[] _basePremiumChestRussianNames = { "Восхитительный Сундук", "Невероятный Сундук", "Волшебный Сундук" };
    static string[] _basePremiumChestEnglishNames = { "Lovely Chest", "Incredible Chest", "Magnificent Chest" };

	/// <summary>
	/// Built on the first request for a rarity; after that the same instance is returned every
	/// time, so any change a caller makes to it is seen by all later callers.
	/// </summary>
	public static ChestInfo GetChestInfo(int rarity)
	{
		if (_chestInfoDump[rarity] == null)
		{
			_chestInfoDump[rarity] = new ChestInfo();
			_chestInfoDump[rarity].Price = _baseChestPrice[rarity];
			_chestInfoDump[rarity].Time = _baseChestTime[rarity];
			int v = _baseChestMoney[rarity];
			// Gives a range of roughly 90% to 110% of the base, cut to an int; rarity 1's base of
			// 400 gives about 360 to 440.
			_chestInfoDump[rarity].MinMoney = (int)(v * 0.9f);
			_chestInfoDump[rarity].MaxMoney = (int)(v * 1.1f);
			v = _baseChestOldCats[rarity];
			_chestInfoDump[rarity].MinOldCats = (int)(v * 0.9f);
			_chestInfoDump[rarity].MaxOldCats = (int)(v * 1.1f);
			_chestInfoDump[rarity].NewCatProbability = _baseChestNewCatProbability[rarity];
		}

		return _chestInfoDump[rarity];
	}

    public static string GetPremiumChestName(int index, bool english)
    {
        return english ? _basePremiumChestEnglishNames[index] : _basePremiumChestRussianNames[index];
    }

    public static int GetPremiumReward(int index)
    {
        return _basePremiumChestReward[index];
    }

    public static void LogBallanceVersion()
    {
        // Sends the balance version, fixed at 0, as an analytics event.
        int version = 0;
        Amplitude.Instance.logEvent("Ballance_Version", new Dictionary<string, object> { { "version", version } });
    }

    public static int GetVASkipAmount()
    {
        return 30;
    }

    public static int GetMinigameReward(string minigame)
    {
        int rewardPerWork = 0;
        // Names not listed here get 0.
        if (minigame == "Cards")
            rewardPerWork = 50;
        if (minigame == "Trails")
            rewardPerWork = 50;
        if (minigame == "Collector")
            rewardPerWork = 25;
        return rewardPerWork;
    }

    public static int GetStartingMoney()
    {
        return 400;
    }

    public static int GetProbabilityIncrease()
    {
        return 5;
    }

    /// <summary>
    /// Filled only by GetChestInfo, from the tables above.
    /// </summary>
    public class ChestInfo
    {
        public int Price;
        public int MinMoney, MaxMoney;
        public int MinOldCats, MaxOldCats;
        public int NewCatProbability;
        public int Time;
    }
}
