/*
 * Asset holding an ID and a name for one map type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Map Type", menuName = "Custom Objects/New Map Type", order = 1)]
public class MapType : ScriptableObject
{
    public int ID;
    public string Name;
}
