/*
 * Holds data for one cat: id, English and Russian names, prefab, Spine skeleton, portrait and lock
 * flag.
 */
using UnityEngine;
using Spine.Unity;


public class Cat : ScriptableObject
{
	public int CatID;
	public string NameEng;
	public string NameRu;
	public GameObject CatPrefab; 
	public SkeletonDataAsset CatSkeleton;
	public Sprite CatPortrait;
	public bool IsLocked;

	public int TimesUsed {get; private set;}
}
