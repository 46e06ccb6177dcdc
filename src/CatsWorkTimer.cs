using System;
using UnityEngine;

/// <summary>
/// A chest search: the cats seated in the chairs (CatsID[i] sat in chair i) work in a location
/// until the chest of the given rarity is found.
/// </summary>
[Serializable]
public class CatsWorkTimer : TimerObject
{
    [SerializeField]
    private int _locationID;
    [SerializeField]
    private int[] _catsID;
    [SerializeField]
    private int _chestRarity;

    public int LocationID
    {
        get { return _locationID; }
    }

    public int[] CatsID
    {
        get { return _catsID; }
    }

    public int ChestRarity
    {
        get { return _chestRarity; }
    }

    /// <summary>
    /// The arguments are the location id, the cats' ids and the chest rarity.
    /// </summary>
    internal override void SetArguments(object[] args)
    {
        _locationID = (int)args[0];
        _catsID = (int[])args[1];
        _chestRarity = (int)args[2];
    }
}
