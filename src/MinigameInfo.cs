/*
 * Holds editor-authored data for one minigame: its object, three sprites, English and Russian name
 * and description, reward text, and integer cost.
 */
using UnityEngine;

/// <summary>
/// Lets designers create these assets from the editor's Custom Objects menu.
/// </summary>
[CreateAssetMenu(fileName = "Minigame Info", menuName = "Custom Objects/Minigame Info", order = 1)]
public class MinigameInfo : ScriptableObject
{
    public GameObject MinigameObject;
    public Sprite MinigameTutorial;
    public Sprite MinigameBigImage;
    public Sprite MinigameImage;

    public string NameEnglish;
    public string NameRussian;

    public string DescriptionEnglish;
    public string DescriptionRussian;

    public string Reward;

    public int Cost;
}
