/*
 * Holds per-location skeleton assets and sprites, set in the inspector.
 */
using Spine.Unity;
using UnityEngine;

public class ChestSkinsController : MonoBehaviour
{
	public SkeletonDataAsset[] LocationSkeletons;

	public Sprite[] LocationSprites;
}
