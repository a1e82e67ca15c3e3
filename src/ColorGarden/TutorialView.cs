/*
 * Runs a scripted in-game tutorial that walks the player through choosing a tile, painting blocks
 * and leaving the level, using MainUI's TutorialBlocker to mask everything but one target while
 * its hand points at it. Each step sets up a highlight, then passes control on through a blocker
 * callback, an event subscription or a coroutine, so steps run in a fixed order and each step
 * removes its own handlers before moving on. While the player paints in step 2, a retrying hint
 * coroutine kept in _lookForNextTipRoutine points at the first uncompleted tile button until the
 * stars prize is reached. IsInTutorial is set by InitializeTutorial(true) and cleared only by
 * Step10's gallery callback.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts;
using ColorGarden.BottomPanel;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Game;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using Zenject;

namespace ColorGarden
{
    public class TutorialView : MonoSingleton<TutorialView>, ITutorialView, IView
    {
        public bool IsInTutorial { get; private set; }
        [Inject] private IBottomPanelView _bottomPanelView;
        [Inject] private ICoinsView _coinsView;
        /// <summary>
        /// Supplies the tile buttons the steps highlight, and selects blocks by id as if the player
        /// had pressed them.
        /// </summary>
        [Inject] private TileBuilder.IBlockSelectorTutorial _gameTileSelectorTutorial;
        /// <summary>
        /// Hidden in step 1 and shown again in step 7, where it becomes the only clickable target.
        /// </summary>
        [Inject] private ITileBackButtonTutorial _tileBackButtonTutorial;

        public event Action TutorialFinished;

        /// <summary>
        /// Passing false only turns the blocker off; IsInTutorial keeps whatever value it already
        /// had.
        /// </summary>
        public void InitializeTutorial(bool active)
        {
            if (active)
            {
                IsInTutorial = true;
                MainUI.instance.TutorialBlocker.SetBlockerOn();
            }
            else
            {
                MainUI.instance.TutorialBlocker.SetBlockerOff();
            }
        }
        /// <summary>
        /// Toggles the whole GameObject; `new` hides the inherited member of the same name for
        /// calls made through this type.
        /// </summary>
        public new void SetActive(bool isActive) => gameObject.SetActive(isActive);

        public void StartTutorial() => StartCoroutine(Step1_ChooseBlock());

        private IEnumerator Step1_ChooseBlock()
        {
            // The tile buttons are read after the half-second delay, so at least one must exist by
            // then or First() throws.
            yield return new WaitForSeconds(0.5f);
            var rect = _gameTileSelectorTutorial.GetTileButtons().First().RectTransform;

            // BlockAllElse leaves only this button clickable; its callback runs on the player's
            // tap, selects block 1 for them and goes straight on to step 2.
            MainUI.instance.TutorialBlocker.BlockAllElse(rect, () =>
            {
                MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                _gameTileSelectorTutorial.PressBlockWithId(1);
                Step2_PaintFirstStar();
            });
            
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(rect.position, 180, new Vector3(0, 0.75f, 0), TutorialTipHand.HandTipType.Point);
            _tileBackButtonTutorial.SetActive(false);
        }
        
        private void Step2_PaintFirstStar()
        {
            MainUI.instance.TutorialBlocker.BlockTopBar();
            // First throws if no block sits at (7, 0, 1), so the level must contain that
            // coordinate.
            var block = BlockManager.instance.Blocks.First(b => b.Coord == new Vector3Int(7, 0, 1));
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(block.transform.position, -45, Vector3.zero, TutorialTipHand.HandTipType.Swipe);
            // The first pointer-down on any block starts the hint loop, while reaching the stars
            // prize ends this step whether or not hints were shown.
            BlockManager.instance.BlockPointerDown += OnBlockClicked;
            GameLogic.StarsPrizeReached += OnStarsReached;
        }
        
        private void OnStarsReached(int amount, TileBlockView lastBlock)
        {
            // Unsubscribing first makes this step run once; stopping the loop and nulling the
            // field also makes any hint still attached to a button ignore its click.
            GameLogic.StarsPrizeReached -= OnStarsReached;
            MainUI.instance.TutorialBlocker.BlockEverything();
            if (_lookForNextTipRoutine != null)
            {
                StopCoroutine(_lookForNextTipRoutine);
                _lookForNextTipRoutine = null;
            }
            StartCoroutine(Step3_ChooseDecoration());
        }

        private IEnumerator Step3_ChooseDecoration()
        {
            // Four-second pause with everything blocked before the next highlight appears.
            yield return new WaitForSeconds(4f);
            var rect = _gameTileSelectorTutorial.GetTileButtons().First().RectTransform;
            
            MainUI.instance.TutorialBlocker.BlockAllElse(rect, () =>
            {
                MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                // Same first button as step 1, but the callback selects block 176 and leads to
                // step 4.
                _gameTileSelectorTutorial.PressBlockWithId(176);
                Step4_PaintDecorations();
            });
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(rect.position, 180, new Vector3(0, 0.75f, 0), TutorialTipHand.HandTipType.Point);
        }

        private void Step4_PaintDecorations()
        {
            MainUI.instance.TutorialBlocker.BlockTopBar();
            var block = BlockManager.instance.Blocks.First(b => b.Coord == new Vector3Int(3, 2, 6));
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(block.transform.position, 45, new Vector3(0.2f, -0.3f, 0), TutorialTipHand.HandTipType.Point);
            
            // Both events lead to step 5, which removes both, so whichever fires first advances
            // the tutorial and the other does nothing.
            BlockManager.instance.BlockPointerDown += Step5_ChooseLastDecoration;
            BlockManager.instance.BlockClicked += Step5_ChooseLastDecoration;
        }
        
        private void Step5_ChooseLastDecoration(DraggbleObject unused)
        {
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
            BlockManager.instance.BlockPointerDown -= Step5_ChooseLastDecoration;
            BlockManager.instance.BlockClicked -= Step5_ChooseLastDecoration;
            // Index 1 is the second button, so at least two tile buttons must be shown at this
            // point or the indexer throws.
            var rect = _gameTileSelectorTutorial.GetTileButtons()[1].RectTransform;
            
            MainUI.instance.TutorialBlocker.BlockAllElse(rect, () =>
            {
                MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                _gameTileSelectorTutorial.PressBlockWithId(177);
                Step6_PaintLastDecoration();
            });
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(rect.position, 180, new Vector3(0, 0.75f, 0), TutorialTipHand.HandTipType.Point);
        }
        
        private void Step6_PaintLastDecoration()
        {
            MainUI.instance.TutorialBlocker.BlockTopBar();
            // First throws if no block exists at (3, 2, 3).
            var block = BlockManager.instance.Blocks.First(b => b.Coord == new Vector3Int(3, 2, 3));
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(block.transform.position, 45, new Vector3(0.2f, -0.3f, 0), TutorialTipHand.HandTipType.Point);
            
            BlockManager.instance.BlockPointerDown += Step7_ExitLevel;
            BlockManager.instance.BlockClicked += Step7_ExitLevel;
        }
        
        private void Step7_ExitLevel(DraggbleObject unused)
        {
            // Both events lead here, so both handlers are removed at once and the exit runs once.
            BlockManager.instance.BlockPointerDown -= Step7_ExitLevel;
            BlockManager.instance.BlockClicked -= Step7_ExitLevel;
            StartCoroutine(Step7_ExitLevelCoroutine());
        }
        
        private IEnumerator Step7_ExitLevelCoroutine()
        {
            _tileBackButtonTutorial.SetActive(true);
            // The 0.31 s wait falls between re-enabling the back button and framing it with the
            // blocker.
            yield return new WaitForSeconds(0.31f);
            // No callback here, unlike earlier steps; the next thing handled is the
            // GameSceneChanged event.
            MainUI.instance.TutorialBlocker.BlockAllElse(_tileBackButtonTutorial.Transform);
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(_tileBackButtonTutorial.Transform.position, 45, new Vector3(0.4f, -0.4f, 0), TutorialTipHand.HandTipType.Point);
            
            GameUIManager.instance.GameSceneChanged += OnGameScreenChanges;
        }
        
        private void OnGameScreenChanges(ScreenStates states)
        {
            // Only removes itself, so the chain started by StartTutorial ends at the scene change.
            GameUIManager.instance.GameSceneChanged -= OnGameScreenChanges;
        }

        /// <summary>
        /// Hides the hand and blocks everything for one second, then leaves only the collect button
        /// active; tapping it collects harvested coins.
        /// </summary>
        private IEnumerator Step8_SelectCollect()
        {
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
            MainUI.instance.TutorialBlocker.BlockEverything();
            yield return new WaitForSeconds(1);
            MainUI.instance.TutorialBlocker.BlockAllElse(TopPanelView.instance.CollectButton, () =>
            {
                _coinsView.CollectHarvestedCoins();
            });
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(TopPanelView.instance.CollectButton.transform.position, 0, new Vector3(0, -0.75f, 0), TutorialTipHand.HandTipType.Point);
        }

        private IEnumerator Step10_FinalEnterLevel()
        {
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
            MainUI.instance.TutorialBlocker.BlockEverything();
            yield return new WaitForSeconds(1);
            // On tapping the gallery button for (3, 1), the blocker is removed, the player is sent
            // to that tile, IsInTutorial is cleared and every coroutine on this object stops,
            // including any hint loop.
            MainUI.instance.TutorialBlocker.BlockAllElse(GalleryUI.instance.GetButtonOf(new Vector2Int(3, 1)), () =>
            {
                MainUI.instance.TutorialBlocker.SetBlockerOff();
                TopPanelView.instance.TryGoToTile(new Vector2Int(3, 1));
                IsInTutorial = false;
                StopAllCoroutines();
            });
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(GalleryUI.instance.GetButtonOf(new Vector2Int(3, 1)).transform.position, -60,
                new Vector3(-1.2f, -0.8f, 0), TutorialTipHand.HandTipType.Point);
        }
        
        protected override void InternalInit()
        {
            
        }

        protected override void InternalOnDestroy()
        {
            
        }
        
        private void OnBlockClicked(DraggbleObject unused)
        {
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
            // Step 2 subscribed this only to BlockPointerDown; removing a handler that was never
            // added has no effect.
            BlockManager.instance.BlockPointerDown -= OnBlockClicked;
            BlockManager.instance.BlockClicked -= OnBlockClicked;
            _lookForNextTipRoutine = StartCoroutine(LookForUncompletedTiles());
        }


        /// <summary>
        /// Stays non-null after the loop finishes normally; it is nulled only by OnStarsReached and
        /// by RetriggerUncompletedHint just before a restart.
        /// </summary>
        private Coroutine _lookForNextTipRoutine;
        private IEnumerator LookForUncompletedTiles()
        {
            // Realtime waits ignore Time.timeScale, so hints keep their timing even when game time
            // is slowed or stopped.
            yield return new WaitForSecondsRealtime(2);
            
            var shownTiles = _gameTileSelectorTutorial.GetTileButtons();
            // With no buttons the loop ends with the hand hidden and is not rescheduled.
            if (shownTiles == null || shownTiles.Count == 0)
            {
                MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                yield break;
            }
            
            var button = shownTiles.FirstOrDefault(b => !b.IsCompleted);
            // Each retry starts a fresh coroutine and so waits another 2 s; if every button is
            // completed, button is null and the check repeats every 2 s with the hand hidden.
            if (button == null || !button.IsActiveAndEnabled || button.IsSelected)
            {
                MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                //try again in a while
                _lookForNextTipRoutine = StartCoroutine(LookForUncompletedTiles());
                yield break;
            }

            yield return new WaitForSecondsRealtime(0.5f);
            
            // Checked again because the button's state can change during the half-second wait.
            if (button == null || !button.IsActiveAndEnabled || button.IsSelected)
            {
                MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
                //try again in a while
                _lookForNextTipRoutine = StartCoroutine(LookForUncompletedTiles());
                yield break;
            }
            
            //found one
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(button.RectTransform.position, 180, new Vector3(0, 0.75f, 0), TutorialTipHand.HandTipType.Point);
            // Declared first and then added to, so the lambda can refer to its own delegate and
            // unsubscribe itself after the first click.
            Action buttonClicked = default;
            buttonClicked += () =>
            {
                button.Clicked -= buttonClicked;
                OnHintedButtonClicked(button);
            };
            button.Clicked += buttonClicked;
        }

        private void OnHintedButtonClicked(IBlockButtonTutorial button)
        {
            // A hint left on a button does nothing once OnStarsReached has stopped the hint loop.
            if (_lookForNextTipRoutine == null)
                return;
            // Hides the current hint and restarts the search for the next uncompleted tile.
            MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
            RetriggerUncompletedHint();
        }

        private void RetriggerUncompletedHint()
        {
            // Stops any running loop before starting a new one, so two loops never drive the hand
            // at once.
            if (_lookForNextTipRoutine != null)
            {
                StopCoroutine(_lookForNextTipRoutine);
                _lookForNextTipRoutine = null;
            }
            _lookForNextTipRoutine = StartCoroutine(LookForUncompletedTiles());
        }
    }
}
