/*
 * Makes one cell of the scratch ticket respond to the pointer. Entering the cell asks
 * ScratchMiniGame to claim it, and a claimed cell fades out while its pointer path is drawn into
 * ScratchController's texture. Initialize resets the cell for each round.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Minigame.Scratch
{
    public class ScratchCell : MonoBehaviour, IPointerUpHandler
    {
        private bool _isScratching = false;
        private Vector3 _lastPoint = Vector3.zero;
        private bool _activated = false;
        private int _cellValue;

        public ScratchController Controller;
        private ScratchMiniGame _miniGameController;

        public void Initialize(int cellValue)
        {
            _cellValue = cellValue;
            _activated = false;
            GetComponent<SpriteRenderer>().color = Color.white;
        }

        private void Start()
        {
            // Controller must be assigned in the inspector and carry a ScratchMiniGame component.
            _miniGameController = Controller.GetComponent<ScratchMiniGame>();
        }

        private void OnMouseEnter()
        {
            if (!_activated)
            {
                // A cell stays activated for the round once it has been claimed, so later entries
                // skip the limit check in TryActivateCell.
                if (_miniGameController.TryActivateCell(_cellValue))
                {
                    _activated = true;
                }
            }

            if (_activated)
            {
                _isScratching = true;
                LeanTween.alpha(gameObject, 0f, 2.5f)
                    .setEaseInOutSine();
            }
        }

        public void Hide()
        {
            LeanTween.alpha(gameObject, 0f, 0.8f)
                .setEaseInOutSine();
        }

        private void OnMouseExit()
        {
            _isScratching = false;
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            _isScratching = false;
        }

        public void Update()
        {
            if (_isScratching)
            {
                var newPoint = Input.mousePosition;

                // A zero point counts as no previous point, so the first segment starts and ends
                // at the current position.
                if (_lastPoint == Vector3.zero)
                    _lastPoint = newPoint;

                // Dividing by four maps screen pixels onto the scratch texture, which is a quarter
                // of the screen size in each direction.
                Controller.DrawLine(_lastPoint / 4f, newPoint / 4f);
                _lastPoint = newPoint;
            }
        }
    }
}
