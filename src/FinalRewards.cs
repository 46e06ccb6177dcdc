/*
 * Presents a Chest's rewards over an animated chest. Initialize stores the chest, then Show opens
 * the panel. Show calls Take at once, or during tutorial step 0 waits for a tap. Take builds the
 * RewardItems and plays the opening animation. Each ShowNext call (taps, plus one timed call)
 * reveals one item and sends the previous one to its target. The call after the last item grants
 * them all, hides the effects and flies the chest off. RewardController calls Finish when every
 * reward is done.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FinalRewards : MonoBehaviour
{
	public Transform Container;

	public GameObject NewCatItem;
	public GameObject OldCatItem;
	public GameObject CoinsItem;
	public Transform Chest;
	public Text TapTipText;
	private Vector2 _chestStartPosition;
	
	public Sprite[] ChestsClosed;
	public Sprite[] ChestsOpened;

	public SkeletonAnimation ChestGraphic;
	public Image NextChest;
	public SpriteRenderer ChestGlow;
	
	public Transform[] CloudObject;

	public GameObject BubbleParticles;
	public GameObject DownBubbleParticles;
	private ParticleSystem.EmissionModule _bubbleEmitor;
	
	/// <summary>
	/// Finished is set once Finish starts closing. FinishedGiving stops the granting branch of
	/// ShowNext from running twice.
	/// </summary>
	[HideInInspector] public bool Finished = true;
	public bool FinishedGiving = true;
	
	private int _currentChestLevel;
	private Chest _chest;

	private int _count;
	private RewardItem[] _items;
	
	/// <summary>
	/// The index of the next item to reveal. It is -1 while the chest opens, so ShowNext ignores
	/// taps. CreateNextItem also uses it as its write index.
	/// </summary>
	private int _currentItem;

	public void Initialize(Chest chest, int rarity)
	{
		_currentChestLevel = rarity;
		_chest = chest;
		_bubbleEmitor = DownBubbleParticles.GetComponent<ParticleSystem>().emission;
	}
	
	/// <summary>
	/// Clearing _items makes the first ShowNext call run Take.
	/// </summary>
	public void Show()
	{
		Finished = false;
		FinishedGiving = false;
		_currentItem = 0;
		ChestGraphic.timeScale = 1;
		ChestGraphic.AnimationState.SetAnimation(0, "стоит", true);
		ShowClouds();
		_items = null;
		gameObject.SetActive(true);
		ServiceLocator.Instance.LocationLoader.GetLocationController().ShowFade();
		
		if (ServiceLocator.Instance.TutorialController.CurrentStep() > 0)
		{
			Take();
		}
		else
		{
			LeanTween.value(TapTipText.gameObject, (v) =>
			{
				TapTipText.color = new Color(1, 1, 1, v);
			}, 0, 1, 0.8f).setDelay(0.5f);
		}
		
	}

	/// <summary>
	/// Shifts each cloud 7 units left or right at random, then slides it back to its original x
	/// over 3s. Each cloud becomes active as its slide starts.
	/// </summary>
	private void ShowClouds()
	{
		for (int i = 0; i < CloudObject.Length; i++)
		{
			// A per-iteration copy, so each callback touches its own cloud.
			var j = i;
			var x0 = CloudObject[i].localPosition.x;
			var dx = Random.Range(0, 100) < 50 ? -7 : 7;
			CloudObject[i].localPosition += new Vector3(dx, 0, 0);
			LeanTween.moveLocalX(CloudObject[i].gameObject, x0, 3).setEaseInOutQuad().setOnStart(() =>
			{
				CloudObject[j].gameObject.SetActive(true);
			});
		}
	}
	
	/// <summary>
	/// Slides each cloud to an absolute x of ±7, then deactivates it and shifts it by x0 - dx to
	/// restore it. Example: x0 = 2, dx = -7 moves it to -7, then adds 9 to return to 2.
	/// </summary>
	private void HideClouds()
	{
		for (int i = 0; i < CloudObject.Length; i++)
		{
			var j = i;
			var x0 = CloudObject[i].localPosition.x;
			var dx = Random.Range(0, 100) < 50 ? -7 : 7;
			LeanTween.moveLocalX(CloudObject[i].gameObject, dx, 3).setEaseInOutQuad().setOnComplete(() =>
			{
				CloudObject[j].gameObject.SetActive(false);
				CloudObject[j].localPosition += new Vector3(x0 - dx, 0, 0);
			});
		}
	}

	/// <summary>
	/// Nothing happens while the chest is still opening, or while the previous item has not
	/// finished appearing.
	/// </summary>
	public void ShowNext()
	{
		if (_items == null)
		{
			Take();
			return;
		}
		if (_currentItem < 0)
		{
			return;
		}
		if (_currentItem > 0)
		{
			if (!_items[_currentItem - 1].Shown)
			{
				return;
			}
			
			if (!_items[_currentItem - 1].Moving)
			{
				_items[_currentItem - 1].MoveTo();
			}
		}
		if (_currentItem < _items.Length)
		{
			_items[_currentItem].Show(0, -3.2f);
			_currentItem++;
		}
		else
		{
			// Reached by the first call after every item has been revealed.
			if (FinishedGiving)
			{
				return;
			}
			// Grants each item through AddRewardToList, then fades the glow and tip text and hides
			// the clouds.
			SPlayerPrefs.DeleteKey("premiumChest");
			ServiceLocator.Instance.LocationLoader.GetLocationController().StopWorkTimer();
			foreach (var item in _items)
			{
				item.AddRewardToList();
			}
			FinishedGiving = true;
			_bubbleEmitor.enabled = false;
			HideClouds();
			ChestGlow.color = new Color(1, 1, 1, 0);
			TapTipText.color = new Color(1, 1, 1, 0);
			ServiceLocator.Instance.LocationLoader.GetLocationController().HideFade();
			ServiceLocator.Instance.LocationLoader.GetLocationController().FinishShowingRewards();
			ChestGraphic.timeScale = 1;
			ChestGraphic.AnimationState.SetAnimation(0, "стоит", true);
			
			// After 1.5s the chest drops, spins and shrinks over about 1s. At 1.6s its transform
			// is reset to the captured start values so the next chest appears correctly. Postponed
			// chests are then checked.
			LeanTween.delayedCall(1.5f, () =>
			{
				LeanTween.moveY(ChestGraphic.gameObject, -10, 1).setDelay(0.1f);
				LeanTween.rotateZ(ChestGraphic.gameObject, 180f, 1f);
				LeanTween.scale(ChestGraphic.gameObject, Vector3.one * 0.5f, 1f);
				LeanTween.delayedCall(1.6f, () =>
				{
					Chest.gameObject.SetActive(false);
					Chest.transform.localPosition = _chestStartPosition;
					Chest.transform.localScale = Vector3.one * 0.45f;
					Chest.transform.localRotation = Quaternion.identity;
					ChestGraphic.loop = true;
					ChestGraphic.GetComponent<MeshRenderer>().sortingOrder = 2;
					ServiceLocator.Instance.LocationLoader.GetLocationController().CheckForPostponedChests();
				});
			});
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		BubbleParticles.SetActive(false);
	}

	/// <summary>
	/// _count is the sum of the three array lengths. Only totals from 1 to 5 match a case and build
	/// items.
	/// </summary>
	public void Take()
	{
		_currentItem = 0;
		_count = _chest.NumberOfMoney.Length + _chest.NumberOfNewCats.Length + _chest.NumberOfOldCats.Length;
		switch (_count)
		{
			case 1:
				CreateOne();
				break;
			case 2:
				CreateTwo();
				break;
			case 3:
				CreateThree();
				break;
			case 4:
				CreateFour();
				break;
			case 5:
				CreateFive();
				break;
		}
		// Blocks ShowNext until the glow fade-in completes and sets it back to 0.
		_currentItem = -1;
		ChestGraphic.loop = false;
		// Plays a one-shot opening animation, then queues a looping one after it.
		ChestGraphic.AnimationState.SetAnimation(0, "открывание сундука", false);
		ChestGraphic.AnimationState.AddAnimation(0, "сундук открыт", true, 0);
		// A zero value means not yet captured, so the start position is recorded on the first Take
		// only.
		if (_chestStartPosition == Vector2.zero)
		{
			_chestStartPosition = Chest.localPosition;
		}
		
		LeanTween.value(TapTipText.gameObject, (v) =>
		{
			TapTipText.color = new Color(1, 1, 1, v);
		}, 0, 1, 0.8f).setDelay(0.5f);
		
		LeanTween.value(TapTipText.gameObject, (v) =>
		{
			ChestGlow.color = new Color(1, 1, 1, v);
		}, 0, 1, 0.8f).setOnComplete(() =>
		{
			ChestGraphic.timeScale = 1;
			_currentItem = 0;
		});
		LeanTween.delayedCall(1.3f, () =>
		{
			BubbleParticles.SetActive(true);
			_bubbleEmitor.enabled = true;
		});

		// Reveals the first item automatically, unless a tap has already done so.
		LeanTween.delayedCall(1.7f, () =>
		{
			if (_currentItem == 0)
			{
				ShowNext();
			}
		});
		ServiceLocator.Instance.MusicController.PlayGivePrize();
		ServiceLocator.Instance.MusicController.PlayClick();
	}

	/// <summary>
	/// After 1.5s it closes the reward controller and hides this panel.
	/// </summary>
	public void Finish()
	{
		Finished = true;
		LeanTween.delayedCall(1.5f, () =>
		{
			ServiceLocator.Instance.LocationLoader.GetLocationController().RewardController.Close();
			Hide();
		});
	}

	private void CreateOne()
	{
		_items = new RewardItem[1];
		CreateNextItem(new Vector2(0, 3));
	}

	private void CreateTwo()
	{
		_items = new RewardItem[2];
		CreateNextItem(new Vector2(-1.5f, 3));
		CreateNextItem(new Vector2(1.5f, 3));
	}

	private void CreateThree()
	{
		_items = new RewardItem[3];
		CreateNextItem(new Vector2(-1.5f, 3));
		CreateNextItem(new Vector2(1.5f, 3));
		CreateNextItem(new Vector2(0f, 1.5f));
	}

	private void CreateFour()
	{
		_items = new RewardItem[4];
		CreateNextItem(new Vector2(-1.5f, 3));
		CreateNextItem(new Vector2(1.5f, 3));
		CreateNextItem(new Vector2(-1.5f, 1f));
		CreateNextItem(new Vector2(1.5f, 1f));
	}

	/// <summary>
	/// The layouts use two columns at x = ±1.5. The odd third item is centred between rows.
	/// </summary>
	private void CreateFive()
	{
		_items = new RewardItem[5];
		CreateNextItem(new Vector2(-1.5f, 3));
		CreateNextItem(new Vector2(1.5f, 3));
		CreateNextItem(new Vector2(0f, 1.5f));
		CreateNextItem(new Vector2(-1.5f, 0f));
		CreateNextItem(new Vector2(1.5f, 0));
	}

	/// <summary>
	/// Items fill in a fixed order: new cats, then old cats, then coins. For 1 new cat, 1 old cat
	/// and coins, the indices are 0, 1 and 2. The coin branch empties NumberOfMoney so it is used
	/// only once.
	/// </summary>
	private void CreateNextItem(Vector2 position)
	{
		Transform item = null;
		if (_currentItem < _chest.NumberOfNewCats.Length)
		{
			item = Instantiate(NewCatItem, Vector3.zero, Quaternion.identity).transform;
			_items[_currentItem] = item.GetComponent<RewardItem>();
			_items[_currentItem].Create(1, _chest.NewCats[_currentItem]);
		}
		else if (_currentItem - _chest.NumberOfNewCats.Length < _chest.NumberOfOldCats.Length)
		{
			var index = _currentItem - _chest.NumberOfNewCats.Length;
			item = Instantiate(OldCatItem, Vector3.zero, Quaternion.identity).transform;
			_items[_currentItem] = item.GetComponent<RewardItem>();
			_items[_currentItem].Create(_chest.NumberOfOldCats[index], _chest.OldCats[index]);
		}
		else
		{
			item = Instantiate(CoinsItem, Vector3.zero, Quaternion.identity).transform;
			_items[_currentItem] = item.GetComponent<RewardItem>();
			_items[_currentItem].Create(_chest.NumberOfMoney[0]);
			_chest.NumberOfMoney = new int[0];
		}

		if (item != null)
		{
			item.SetParent(Container, false);
			// Each later item sits 0.5 units further along Vector3.back. Item 2 gets z = -1.
			item.position = (Vector3) position + 0.5f * _currentItem * Vector3.back;
			_currentItem++;
		}
	}
	
	/// <summary>
	/// Runs the sweep times times, 2s apart. Each run moves the highlight from x -300 to 300 over
	/// 1.8s and pulses the button to 1.1 and back. A run is skipped if the highlight is destroyed
	/// or inactive.
	/// </summary>
	private void ShowHighlight(GameObject DoubleButton, GameObject highlight, int times)
	{
		for (int i = 0; i < times; i++)
		{
			LeanTween.delayedCall(highlight, i * 2, () =>
			{
				if (highlight == null || !highlight.activeSelf)
				{
					return;
				}
				highlight.transform.localPosition = new Vector3(-300f, 0f, 0f);
				LeanTween.moveLocalX(highlight, 300f, 1.8f).setEaseInOutQuint();
				
				LeanTween.scale(DoubleButton, Vector3.one * 1.1f, 2.5f).setEaseInOutQuart().setLoopPingPong(1);
			});
		}
	}
}
