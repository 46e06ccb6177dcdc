using System;
using Minigame;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Random = UnityEngine.Random;

/// <summary>
/// Runs one pairing round: deals the cards of a randomly chosen layout, checks flipped pairs and
/// reports the reward through the callback when the round ends.
/// </summary>
public class CardController : MonoBehaviour, IMinigame
{
	public Sprite[] CardFaces;

	public Transform[] Games;

	private Card[] _cards;

	private Card _currentCard;

	private bool _idle = true;

	public bool givingCards;

	private bool collectingCards;

	private int _opened;

	private int _reward;

	private Action<int> _rewardCallback;

	private int currentCard;

	public void Show(Action<int> callback)
	{
		// Ignores a second Show while a round is still running, so the callback and the card set
		// of the current round stay in place.
		if (!_idle)
		{
			return;
		}
		_rewardCallback = callback;
		gameObject.SetActive(true);
		Transform transform = Games[Random.Range(0, Games.Length)];
		// The first round on a device always uses the first layout, whatever the random pick was.
		if (!PlayerPrefs.HasKey("Played cards before"))
		{
			PlayerPrefs.SetInt("Played cards before", 1);
			transform = Games[0];
		}
		transform.gameObject.SetActive(true);
		this._cards = transform.GetComponentsInChildren<Card>();
		this._currentCard = null;
		currentCard = 0;
		for (int i = 0; i < this._cards.Length; i++)
		{
			this._cards[i].setController(this);
		}
		GiveCards();
		base.GetComponentInChildren<Canvas>().worldCamera = ServiceLocator.Instance.MainCamera;
	}

	public void Hide()
	{
		// The reward is a fixed value from StaticValues and does not depend on how the round went.
		_rewardCallback(StaticValues.GetMinigameReward("Cards"));
		base.gameObject.SetActive(false);
	}

	private void _fillCards()
	{
		// Cards are shuffled by index and then typed in pairs. For six cards the shuffled
		// positions 0..5 get the types 0,0,1,1,2,2. This needs an even card count and at least
		// Length/2 faces in CardFaces.
		int[] array = new int[_cards.Length];
		for (int i = 0; i < _cards.Length; i++)
		{
			array[i] = i;
		}
		ArrayShuffle.Shuffle(array);
		int num = 0;
		for (int j = 0; j < _cards.Length; j++)
		{
			_cards[array[j]].transform.position = new Vector3(0f, -7f);
			_cards[array[j]].Type = num;
			_cards[array[j]].FrontImage = CardFaces[num];
			if (j % 2 == 1)
			{
				num++;
			}
		}
	}

	public void OpenCard(Card card)
	{
		// The first flip of a pair is only remembered. The second flip decides whether the pair
		// matches.
		if (_currentCard == null)
		{
			_currentCard = card;
			return;
		}
		// Flipping the same card twice does not count as a match.
		if (_currentCard.Type == card.Type && _currentCard != card)
		{
			ServiceLocator.Instance.MusicController.Minigame.PlayMatchPairCards(true);
			_currentCard.Opened = (card.Opened = true);
			_currentCard = null;
			_opened += 2;
			// Collection starts only after every card has been matched.
			if (_opened == _cards.Length)
			{
				CollectCards();
			}
		}
		else
		{
			ServiceLocator.Instance.MusicController.Minigame.PlayMatchPairCards(false);
			_currentCard.FlipBack();
			card.FlipBack();
			_currentCard = null;
			currentCard = 0;
		}
	}

	public void GiveCards()
	{
		if (_idle)
		{
			_fillCards();
			givingCards = true;
			_idle = false;
		}
	}

	public void CollectCards()
	{
		collectingCards = true;
	}

	private void Update()
	{
		// Deals one card at a time. The index moves on only when Begin reports that the current
		// card has arrived.
		if (givingCards && _cards[currentCard].Begin(new Vector3(0f, -7f)))
		{
			if (currentCard < _cards.Length - 1)
			{
				currentCard++;
			}
			else
			{
				givingCards = false;
				currentCard = 0;
			}
		}
		if (!collectingCards)
		{
			return;
		}
		if (_cards[currentCard] == _currentCard)
		{
			if (currentCard < _cards.Length)
			{
				currentCard++;
			}
		}
		else if (_cards[currentCard].End(new Vector3(0f, -7f)) && currentCard < _cards.Length)
		{
			currentCard++;
		}
		// The round resets once the last card has been collected.
		if (currentCard == _cards.Length)
		{
			_reset();
		}
	}

	public void EndReset()
	{
		if (!_idle)
		{
			_idle = true;
			givingCards = false;
			collectingCards = false;
			_opened = 0;
			currentCard = 0;
			for (int i = 0; i < _cards.Length; i++)
			{
				_cards[i].ResetCard();
			}
			Hide();
		}
	}

	public void ForceClose()
	{
		if (!_idle)
		{
			_idle = true;
			givingCards = false;
			collectingCards = false;
			_opened = 0;
			currentCard = 0;
			for (int i = 0; i < _cards.Length; i++)
			{
				_cards[i].ResetCard();
			}
			Hide();
		}
	}

	private void _reset()
	{
		_idle = true;
		givingCards = false;
		collectingCards = false;
		_opened = 0;
		for (int i = 0; i < _cards.Length; i++)
		{
			_cards[i].ResetCard();
		}
		Hide();
	}
}
