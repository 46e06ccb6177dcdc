/*
 * Asset describing one location: names in both languages, its cats and minigames, map background
 * and pieces, chest skeleton and images, and a sound file name with a default.
 */
using UnityEngine;
using Spine.Unity;

[CreateAssetMenu(fileName = "Location Info", menuName = "Custom Objects/New Location", order = 1)]
public class Location : ScriptableObject
{
    public string NameEng;
    public string NameRu;
    public int LocationID;
    public Cat[] CatsList;
    public MinigameInfo[] Minigames;
    public Sprite MapBackground;
    public Sprite[] MapPieces;
    public byte[] MapSequence;
    public SkeletonDataAsset ChestSkelton;
    public Sprite[] ChestImages;
    public bool IsLocked { get; private set; }
    
    public string SoundFileName = "steps_grass";
}
