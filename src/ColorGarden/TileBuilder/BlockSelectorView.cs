/*
 * Builds and drives the strip of block buttons used to pick which block to color. SetButtons
 * replaces every button from a list and stores each one by its block id in _blockButtons.
 * SelectButton, MarkCompleted and PressBlockWithId then look buttons up by that id. A tap first
 * scrolls the strip when the button lies past the right screen edge, and then it raises
 * BlockButtonClicked with the block id.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Scripts.UI.Game;

namespace ColorGarden.TileBuilder
{
    public class BlockSelectorView: MonoBehaviour, IBlockSelector, IBlockSelectorTutorial
    {
        public event Action<int> BlockButtonClicked;

        [SerializeField] private BlockButton _blockButtonPrefab;
        [SerializeField] private RectTransform _blockButtonContainer;

        /// <summary>
        /// Maps each block id to its button. A later entry with the same id replaces the earlier
        /// one here, but both buttons stay in the container.
        /// </summary>
        private Dictionary<int, BlockButton> _blockButtons = new();


        public void SetActive(bool isActive)
        {
            Show(isActive);
        }

        /// <summary>
        /// isActive is also passed as the animation flag, so showing is animated and hiding is not.
        /// SetActiveAnimated(false) becomes Show(false, false) and deactivates the object at once.
        /// </summary>
        public void SetActiveAnimated(bool isActive)
        {
            Show(isActive, isActive);
        }

        private void Show(bool isActive, bool isAnimated = false)
        {
            if (!isAnimated || isActive)
            {
                gameObject.SetActive(isActive);
            }

            // UIAppearance is optional. Without it, only the GameObject's active state changes.
            var animator = GetComponent<UIAppearance>();
            if (animator != null)
            {
                animator.Show(isActive, isAnimated);
            }
        }

        public void SetButtons(List<BlockButtonInfo> buttonsInfos)
        {
            ClearButtons();
            
            foreach (BlockButtonInfo buttonInfo in buttonsInfos)
            {
                BlockButton button = Instantiate(_blockButtonPrefab, _blockButtonContainer);
                
                // The list position becomes the label index, so the first entry is labelled 1.
                button.InitBlockTile(buttonInfo.BlockData, buttonsInfos.IndexOf(buttonInfo));
                // A price of zero or less hides the price container.
                button.IsPriceVisible = buttonInfo.Price > 0;
                button.Price = buttonInfo.Price;
                button.IsCompleted = buttonInfo.IsCompleted;
                
                // The lambda captures this iteration's button and info, so each button reports its
                // own block id.
                button.Clicked += () =>
                {
                    MoveScrollerIfButtonOutOfScreen(button);
                    BlockButtonClicked?.Invoke(buttonInfo.BlockData.Id);
                };
                
                _blockButtons[buttonInfo.BlockData.Id] = button;    
            }
            
            var position = _blockButtonContainer.anchoredPosition;
            // The button strip is set 200 units right of its anchor each time buttons are set, so
            // repeated calls do not add up.
            position = new Vector2(200, position.y);
            _blockButtonContainer.anchoredPosition = position;
        }

        public void SelectButton(int blockId)
        {
            foreach (var blockButton in _blockButtons)
            {
                // A present blockId leaves exactly that button selected, and an unknown id
                // deselects all of them.
                blockButton.Value.IsSelected = blockButton.Key == blockId;
            }
        }

        public void MarkCompleted(int blockId)
        {
            if (_blockButtons.TryGetValue(blockId, out BlockButton button))
            {
                button.IsCompleted = true;
            }
        }

        public void Clean()
        {
            ClearButtons();
        }
        
        public void PressBlockWithId(int blockId)
        {
            if (_blockButtons.TryGetValue(blockId, out BlockButton button))
            {
                // Follows the same path as a real tap, including the scroll check and
                // BlockButtonClicked.
                button.OnPointerClick(null);
            }
        }

        public List<IBlockButtonTutorial> GetTileButtons()
        {
            // Builds a new list on every call.
            return _blockButtons.Values.Cast<IBlockButtonTutorial>().ToList();
        }
        
        private void ClearButtons()
        {
            foreach (Transform child in _blockButtonContainer)
            {
                // Destroy takes effect at the end of the frame. The map is cleared at once, so
                // lookups stop finding the old buttons right away.
                Destroy(child.gameObject);
            }
            
            _blockButtons.Clear();    
        }
        
        private void MoveScrollerIfButtonOutOfScreen(BlockButton blockButton)
        {
            RectTransform rect = blockButton.GetComponent<RectTransform>();
            // Checks the button's world x against Screen.width. The strip is tweened left by 1.2
            // times the button width over 0.3 seconds, so a 100-wide button moves it 120 units.
            if (rect.transform.position.x > Screen.width)
            {
                LeanTween.moveLocalX(_blockButtonContainer.gameObject, _blockButtonContainer.transform.localPosition.x - rect.sizeDelta.x*1.2f, 0.3f).setEaseOutBack();
            }
        }
    }
    
}
