/*
 * Runs a scratch-ticket minigame. Show hides three winning values among the cells and slides the
 * ticket in, and each ScratchCell claims itself through TryActivateCell. Three seconds after the
 * third claim, Update calls Hide, which turns the number of winners scratched into a reward and
 * passes it to the callback.
 */
using System;
using System.Linq;
using Minigame;
using UnityEngine;

namespace Minigame.Scratch
{
    public class ScratchMiniGame : MonoBehaviour, IMinigame
    {
        public SpriteRenderer LotteryTicket;
        public Sprite[] TicketLocale;
        
        public ScratchCell[] Cells;
        public SpriteRenderer[] Values;
        public Sprite[] ValueSprites;

        private int _activatedCellsCount = 0;
        private Action<int> _resultCallback;
        private int _winnersScratched;

        private double _lastClaimTime;
        private bool _ready;
        private bool _end;

        public void Show(Action<int> resultCallback)
        {
            _ready = false;
            LotteryTicket.sprite = TicketLocale[LocalManager.Ru ? 1 : 0];
            _resultCallback = resultCallback;
            _activatedCellsCount = 0;
            _winnersScratched = 0;
            _end = false;
            transform.position = new Vector3(12f, 0, 0f);

            for (int i = 0; i < Values.Length; i++)
            {
                Values[i].sprite = ValueSprites[0];
                Cells[i].Initialize(0);
            }

            // Random keys from 0 to 9 shuffle the cell indices, and the first three become
            // winners, so at least three cells are needed.
            int[] indices = Enumerable.Range(0, Cells.Length).OrderBy(x => UnityEngine.Random.Range(0, 10)).ToArray();

            for (int i = 0; i < 3; i++)
            {
                Values[indices[i]].sprite = ValueSprites[1];
                Cells[indices[i]].Initialize(1);
            }

            LeanTween.moveX(gameObject, 0f, 1f)
                .setEase(LeanTweenType.easeInOutCubic)
                .setOnComplete(() =>
                {
                    _ready = true;
                });
        }


        public bool TryActivateCell(int cellValue)
        {
            // _ready stays false until the slide-in tween completes.
            if (!_ready)
                return false;

            // Counts 0, 1 and 2 pass, so exactly three cells can be claimed per round. Winners add
            // 1 to _winnersScratched, and blanks add 0.
            if (_activatedCellsCount > 2)
            {
                return false;
            }

            _winnersScratched += cellValue;
            _lastClaimTime = Time.time;
            _activatedCellsCount++;
            ServiceLocator.Instance.MusicController.Minigame.PlayScratch();
            return true;
        }

        private void Update()
        {
            if (_end)
                return;

            if(_activatedCellsCount < 3)
                return;

            // _lastClaimTime holds the third claim's time here, since later claims are refused.
            if ((Time.time - _lastClaimTime) >= 3f)
            {
                _end = true;
                Hide();
            }
        }

        private void Hide()
        {
            for (int i = 0; i < Cells.Length; i++)
            {
                Cells[i].Hide();
            }

            LeanTween.delayedCall(1.3f, () =>
            {
                // The delay lets the 0.8 second cell fades finish. For example, two winners and
                // one blank give 500, and no winners give 25.
                int result = 25;
                if (_winnersScratched == 1)
                    result = 50;
                
                if (_winnersScratched == 2)
                    result = 500;

                if (_winnersScratched == 3)
                    result = 3000;

                _resultCallback(result);
                _activatedCellsCount = 0;
                gameObject.SetActive(false);
            });
        }
    }
}
