/*
 * Runs a pair-matching card minigame. Show picks a card layout, and GiveCards shuffles pair types
 * onto its cards. Update deals the cards one by one, and OpenCard compares each pair of face-up
 * cards. Once all cards are matched, Update collects them and resets, which reports the reward
 * through Hide. _idle guards the round, and _cardIndex is shared by dealing, collecting and
 * mismatches.
 */
using System;
using Minigame;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Random = UnityEngine.Random;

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

	private int _cardIndex;

	public void Show(Action<int> callback)
	{
		if (!_idle)
		{
			return;
		}
		_rewardCallback = callback;
		gameObject.SetActive(true);
		Transform game = Games[Random.Range(0, Games.Length)];
		// The first time the game is ever played it always uses the first layout.
		if (!PlayerPrefs.HasKey("Played cards before"))
		{
			PlayerPrefs.SetInt("Played cards before", 1);
			game = Games[0];
		}
		game.gameObject.SetActive(true);
		this._cards = game.GetComponentsInChildren<Card>();
		this._currentCard = null;
		_cardIndex = 0;
		for (int i = 0; i < this._cards.Length; i++)
		{
			this._cards[i].setController(this);
		}
		GiveCards();
		base.GetComponentInChildren<Canvas>().worldCamera = ServiceLocator.Instance.MainCamera;
	}

	public void Hide()
	{
		// The reward comes from StaticValues for the Cards game and is reported on every close,
		// ForceClose included.
		_rewardCallback(StaticValues.GetMinigameReward("Cards"));
		base.gameObject.SetActive(false);
	}

	private void _fillCards()
	{
		int[] order = new int[_cards.Length];
		for (int i = 0; i < _cards.Length; i++)
		{
			order[i] = i;
		}
		ArrayShuffle.Shuffle(order);
		// Pair types go up every second slot: j = 0 and 1 get type 0, and j = 2 and 3 get type 1.
		// CardFaces therefore needs at least half as many sprites as there are cards.
		int pairType = 0;
		for (int j = 0; j < _cards.Length; j++)
		{
			_cards[order[j]].transform.position = new Vector3(0f, -7f);
			_cards[order[j]].Type = pairType;
			_cards[order[j]].FrontImage = CardFaces[pairType];
			if (j % 2 == 1)
			{
				pairType++;
			}
		}
	}

	public void OpenCard(Card card)
	{
		// The first face-up card is only remembered; the comparison happens when the second one
		// opens.
		if (_currentCard == null)
		{
			_currentCard = card;
			return;
		}
		// Matching types on two distinct cards mark both as opened, and when _opened reaches the
		// card count, collection starts.
		if (_currentCard.Type == card.Type && _currentCard != card)
		{
			ServiceLocator.Instance.MusicController.Minigame.PlayMatchPairCards(true);
			_currentCard.Opened = (card.Opened = true);
			_currentCard = null;
			_opened += 2;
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
			_cardIndex = 0;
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
		// Begin returns true once the current card has finished its deal motion, and only then
		// does dealing move on to the next card.
		if (givingCards && _cards[_cardIndex].Begin(new Vector3(0f, -7f)))
		{
			if (_cardIndex < _cards.Length - 1)
			{
				_cardIndex++;
			}
			else
			{
				givingCards = false;
				_cardIndex = 0;
			}
		}
		if (!collectingCards)
		{
			return;
		}
		if (_cards[_cardIndex] == _currentCard)
		{
			if (_cardIndex < _cards.Length)
			{
				_cardIndex++;
			}
		}
		else if (_cards[_cardIndex].End(new Vector3(0f, -7f)) && _cardIndex < _cards.Length)
		{
			_cardIndex++;
		}
		// The round resets once the last card has been collected.
		if (_cardIndex == _cards.Length)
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
			_cardIndex = 0;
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
			_cardIndex = 0;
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
