/*
 * Holds the player's saved progress (money, premium currency, which areas are unlocked and their
 * percentages, cat unlocks and counts, special cats and push IDs) and stores it as JSON under the
 * "Profile" key through SPlayerPrefs. Cat data lives in flat arrays with nine slots per area,
 * indexed as location * 9 + cat. LoadProfile must run first: it either wipes storage and builds
 * fresh state through Initialize, or copies a saved snapshot, resizing arrays when the saved area
 * count differs, then restores the timers that SaveTimers wrote. Most setters save at once, and
 * each save also refreshes the top bar.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class Profile : IProfile
{
	[SerializeField]
	private PlayerType _isPayingPlayer;
	[SerializeField]
	private int _food;
	[SerializeField]
	private int _money;
	[SerializeField]
	private int _premiumCurrency = 0;
	
	[SerializeField]
	private bool[] _locationsUnlocked;
	[SerializeField]
	private int _numberOfLocations = 4;
	
	[SerializeField]
	private int[] _locationsPercent;
	[SerializeField]
	private bool[] _catsUnlocked;
	[SerializeField]
	private bool _unlockedSpecialCat;
	[SerializeField]
	private bool _unlockedSpecialCat2;
	[SerializeField]
	private int _specialCatCount;
	
	[SerializeField]
	private int[] _catsCount;
	
	[SerializeField]
	private bool[] _locationsInProgress;
	
	[SerializeField]
	private string[] _pushLocationGUID;
	
	private void Initialize()
	{
		_numberOfLocations = 4;

		_money = 300;
		_premiumCurrency = 5;
		
		this._locationsPercent = new int[_numberOfLocations];
		this._locationsInProgress = new bool[_numberOfLocations];
		this._locationsUnlocked = new bool[_numberOfLocations];
		// Nine cat slots per area: area 2, cat 1 sits at index 2 * 9 + 1 = 19.
		this._catsUnlocked = new bool[_numberOfLocations * 9];
		this._catsCount = new int[_numberOfLocations * 9];
		this._pushLocationGUID = new string[_numberOfLocations];
		
		this._locationsUnlocked[0] = true;
		// Every area starts at 5 percent with its first two cats unlocked and counted once. After
		// the loop, area 0's first two unlock flags are cleared, though their counts stay 1, and
		// area 0 is set to 100 percent.
		for(int i = 0; i < _numberOfLocations; i++)
		{
			this._locationsPercent [i] = 5;
			this._catsUnlocked [i * 9] = true;
			this._catsUnlocked[i * 9 + 1] = true;
			this._catsCount [i * 9] = 1;
			this._catsCount [i * 9 + 1] = 1;
		}
		_catsUnlocked[0] = _catsUnlocked[1] = false;
		_locationsPercent [0] = 100;
		_unlockedSpecialCat = false;
		
		_isPayingPlayer = PlayerType.Unknown;
		
		// Saving here means the next LoadProfile finds a stored profile, as long as the tutorial
		// check in LoadProfile passes.
		SaveProfile();
	}
	
	PlayerType IProfile.IsPlayerPaying()
	{
		return _isPayingPlayer;
	}
	
	void IProfile.SetPlayerPaying(bool payed)
	{
		// Once marked Player, the status never changes. Unknown can become either status, and Free
		// can still become Player.
		if(_isPayingPlayer != PlayerType.Player)
		{
			_isPayingPlayer = payed ? PlayerType.Player : PlayerType.Free;
			SaveProfile ();
		}
	}
	
	public bool IsCatUnlocked(int locationID, int catID)
	{
		return _catsUnlocked[locationID * 9+catID];
	}
	
	bool IProfile.IsSpecialCatUnlocked(int index)
	{
		// Any index other than 0 or 1 reports locked.
		if(index == 0)
			return _unlockedSpecialCat;
		else if(index == 1)
			return _unlockedSpecialCat2;
		return false;
	}
	
	void IProfile.UnlockSpecialCat(int index)
	{
		Debug.Log(index);
		// Indexes other than 0 and 1 change nothing but still trigger a save.
		if(index == 0)
		{
			_specialCatCount = 1;
			_unlockedSpecialCat = true;
		}
		if(index == 1)
		{
			_specialCatCount = 1;
			_unlockedSpecialCat2 = true;
		}
		
		SaveProfile ();
	}
	
	int IProfile.GetCatCount(int locationID, int catID)
	{
		// Cat IDs from 10 up share one special count, whatever location is passed.
		if(catID >= 10)
		{
			return _specialCatCount;
		}
		return _catsCount[locationID * 9 + catID];
	}

	public bool IsLocationInProgress(int locationID)
	{
		return _locationsInProgress[locationID];
	}
	
	public void SaveProfile()
	{
		// JsonUtility writes the [SerializeField] private fields. The top bar is refreshed after
		// each save, so ServiceLocator's SceneController must already exist.
		string s = JsonUtility.ToJson(this);
		SPlayerPrefs.SetString("Profile", s);
		ServiceLocator.Instance.SceneController.UpdateTopbar();
	}

	public void SaveTimers()
	{
		List<TimerObject> list = ServiceLocator.Instance.TimeController.GetTimers();
		int count = 0;
		// Only keys "Timer 0" to "Timer 9" are cleared before the live timers are written again.
		for(int i = 0; i < 10; i++)
		{
			SPlayerPrefs.DeleteKey(string.Format("Timer {0}", i));
		}
		for(int i = 0; i < list.Count; i++)
		{
			// Null and finished timers are not saved, so count only covers timers that are still
			// running.
			if(list[i] == null)
				continue;
			if(list[i].Done)
				continue;
			// Keyed by count, so the saved timers fill keys 0 to count-1, which LoadProfile reads.
			SPlayerPrefs.SetString(string.Format("Timer {0}", count), list[i].Serialize());

			count++;
		}

		// LoadProfile reads keys 0 to this count minus one.
		SPlayerPrefs.SetInt("Timer Count", count);
	}
	public void LoadProfile()
	{
		string profile = SPlayerPrefs.GetString("Profile", string.Empty);
		// A missing profile, or a tutorial step 0 key that is 0 or absent, wipes all PlayerPrefs.
		// Only "Session Number" is read first and written back.
		if(profile == string.Empty || PlayerPrefs.GetInt(string.Format("Tutorial Step {0}", 0), 0) == 0)
		{
			int session = PlayerPrefs.GetInt("Session Number", 0);
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("Session Number", session);
			Initialize();
			return;
		}
		// The parsed copy is a temporary. Its fields are copied into this instance, which keeps
		// its own area count.
		Profile p = JsonUtility.FromJson<Profile>(profile);
		if(this._numberOfLocations == p._numberOfLocations)
		{
			// When the counts match, the saved arrays are taken over by reference.
			_locationsPercent = p._locationsPercent;
			_locationsUnlocked = p._locationsUnlocked;
			_catsUnlocked = p._catsUnlocked;
			_catsCount = p._catsCount;
			_locationsInProgress = p._locationsInProgress;
			_pushLocationGUID = p._pushLocationGUID;
		} else
		{
			// When the counts differ, arrays are rebuilt at the current size. Saved areas are
			// copied, and new ones get the defaults. For example, with 3 saved areas and 4
			// current, areas 0 to 2 are copied and area 3 gets 5 percent with cats 27 and 28
			// unlocked.
			this._locationsPercent = new int[_numberOfLocations];
			this._locationsInProgress = new bool[_numberOfLocations];
			this._locationsUnlocked = new bool[_numberOfLocations];
			this._pushLocationGUID = new string[_numberOfLocations];
			this._catsUnlocked = new bool[_numberOfLocations * 9];
			this._catsCount = new int[_numberOfLocations * 9];
			for(int i = p._numberOfLocations; i < _numberOfLocations; i++)
			{
				this._locationsPercent [i] = 5;
				this._catsUnlocked [i * 9] = true;
				this._catsUnlocked[i * 9 + 1] = true;
				this._catsCount [i * 9] = 1;
				this._catsCount [i * 9 + 1] = 1;
			}
			for(int i = 0; i < p._numberOfLocations; i++)
			{
				this._locationsPercent[i] = p._locationsPercent[i];
				this._locationsInProgress[i] = p._locationsInProgress[i];
				this._locationsUnlocked[i] = p._locationsUnlocked[i];
				// The ?[ operator gives null when the save has no push ID array.
				this._pushLocationGUID[i] = p._pushLocationGUID?[i];
				for(int j = 0; j < 9; j++)
				{
					this._catsUnlocked[i*9+j] = p._catsUnlocked[i*9+j];
					this._catsCount[i*9+j] = p._catsCount[i*9+j];
				}
			}
		}
		_food = p._food;
		_money = p._money;
		_premiumCurrency = p._premiumCurrency;
		_unlockedSpecialCat = p._unlockedSpecialCat;
		_unlockedSpecialCat2 = p._unlockedSpecialCat2;
		_specialCatCount = p._specialCatCount;
		_isPayingPlayer = p._isPayingPlayer;

		// A null push ID array can still arrive through the equal-count branch. It is replaced so
		// that SetPushID and GetPushID can index it.
		if(_pushLocationGUID == null)
		{
			_pushLocationGUID = new string[_numberOfLocations];
		}

		TimerObject timer = null;
		int cnt = SPlayerPrefs.GetInt("Timer Count", 0);
		// Timers are cleared before reloading so they are not duplicated. Empty entries and timers
		// that fail to deserialize are skipped.
		ServiceLocator.Instance.TimeController.ClearTimers();
		for(int i = 0; i < cnt; i++)
		{
			string timerStr = SPlayerPrefs.GetString(string.Format("Timer {0}", i), string.Empty);
			if(timerStr != string.Empty)
			{
				timer = TimerObjectFactory.Deserialize(timerStr);
				if(timer != null)
					ServiceLocator.Instance.TimeController.AddTimer(timer);
			}
		}
		// LoadProfile does not call SaveProfile, so it refreshes the top bar itself.
		ServiceLocator.Instance.SceneController.UpdateTopbar();
	}
	
	int IProfile.GetLocationPercent(int location)
	{
		return _locationsPercent [location];
	}
	
	bool IProfile.IsLocationOpened(int location)
	{
		return _locationsUnlocked [location];
	}
	
	void IProfile.UnlockLocation(int location)
	{
		_locationsUnlocked [location] = true;
		SaveProfile ();
	}
	
	void IProfile.SetLocationPercent(int location, int percent)
	{
		_locationsPercent [location] = percent;
		SaveProfile ();
	}
	
	void IProfile.SetLocationBusy(int location, bool busy)
	{
		_locationsInProgress [location] = busy;
		SaveProfile ();
	}
	
	void IProfile.UnlockCat(int location, int cat)
	{
		// An already-unlocked cat keeps its count and causes no save.
		if (!_catsUnlocked [location * 9 + cat]) {
			_catsUnlocked [location * 9 + cat] = true;
			_catsCount [location * 9 + cat] = 1;
			SaveProfile ();
		}
	}
	
	void IProfile.AddCats(int location, int cat, int count)
	{
		// Special cats (10 and above) share one count; the others count per area.
		if(cat >= 10)
		{
			_specialCatCount+=count;
		}
		else
			_catsCount [location * 9 + cat] += count;
		SaveProfile ();
	}
	
	int IProfile.CurrentMoney()
	{
		return this._money;
	}
	
	void IProfile.Spend(int money)
	{
		_money -= money;
		SaveProfile ();
	}
	
	void IProfile.AddMoney(int money)
	{
		_money += money;
		SaveProfile ();
	}
	
	int IProfile.NumberOfLocations()
	{
		return _numberOfLocations;
	}
	
	void IProfile.SetPushID(int location, string id)
	{
		// Unlike the other setters, this does not save. The ID persists only when a later call to
		// SaveProfile runs.
		_pushLocationGUID[location] = id;
	}
	
	string IProfile.GetPushID(int location)
	{
		return this._pushLocationGUID [location];
	}
}
