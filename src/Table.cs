/*
 * Asset for a buyable table: ID, names in both languages, price, shop icon and animation.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Table", menuName = "Custom Objects/New Table", order = 1)]
public class Table : ScriptableObject
{
    public int ID;
    public string NameEng;
    public string NameRu;
    public int Price;
    public Sprite ShopIcon;
    public AnimationFile Animation;
}
