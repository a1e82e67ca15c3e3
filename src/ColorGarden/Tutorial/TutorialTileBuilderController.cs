/*
 * Runs the tile-builder part of the tutorial on top of the normal builder controller. On start it
 * asks the tutorial model for the next TileBuilder step and maps its index to a coroutine run on
 * the shared TutorialView. Each step waits for one player action: pressing a block button,
 * touching a block, reaching a star prize, or finishing every row. CompleteStep then saves
 * progress and TryToStartTutorialStep chains into the next step. During the two recursive-paint
 * steps a repeating hint loop, tracked in _lookForNextTipRoutine, points at the first unfinished
 * block button.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts;
using ColorGarden.Player;
using ColorGarden.TileBuilder;
using ColorGarden.Tutorial.Data;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using GameCode.Tutorial;
using Infra.AudioManager;
using Infra.Controllers.Core;
using Nito.AsyncEx;
using UnityEngine;
using WaitForSeconds = UnityEngine.WaitForSeconds;

namespace ColorGarden.Tutorial
{
    public class TutorialTileBuilderController:TileBuilderController
    {
        private readonly ITileProgressView _tileProgressView;
        private readonly IBlockSelectorTutorial _gameTileSelectorTutorial;
        private readonly ITileBackButtonTutorial _tileBackButtonTutorial;
        private readonly ITutorialModel _tutorialModel;
        private readonly TutorialView _tutorialView;
        private readonly ITopPanelView _topPanelView;
       
        /// <summary>
        /// Handle of the running hint loop; null when no loop should be active, which
        /// OnHintedButtonClicked relies on.
        /// </summary>
        private Coroutine _lookForNextTipRoutine;
		
        public TutorialTileBuilderController
        (ControllerFactory controllerFactory,
         IGameLogicView gameLogicView,
         IGameUIManager gameUiManager,
         IGameManager gameManager,
         ITileProgressView tileProgressView,
         ITileBackButtonView tileBackButtonView,
         IPanner panner,
         IUserModel userModel,
         IUserDataService userDataService,
         IAudioManager audioManager,
         ITilerBuilderView tileBuilderView,
         ColorGarden.Initialization.Service.Analyticks.IAnalyticsService analyticsService,
         IBlockSelectorTutorial gameTileSelectorTutorial,
         ITileBackButtonTutorial tileBackButtonTutorial,
         ITutorialModel tutorialModel,
         ITopPanelView topPanelView):
            base(
                controllerFactory,
                gameLogicView,
                gameUiManager,
                gameManager,
                tileProgressView,
                tileBackButtonView,
                panner,
                userModel,
                userDataService,
                audioManager,
                tileBuilderView,
                analyticsService)
        {
	        _tileProgressView = tileProgressView;
	        _gameTileSelectorTutorial = gameTileSelectorTutorial;
	        _tileBackButtonTutorial = tileBackButtonTutorial;
	        _tutorialModel = tutorialModel;
	        // All step coroutines and the hint loop are started on this view instance.
	        _tutorialView = TutorialView.instance;
	        _topPanelView = topPanelView;
        }

        protected override void OnStart()
        {
	        base.OnStart();
	        
	        InitTutorialState();
	        
	        // Runs after InitTutorialState so the back button is already hidden when a step
	        // begins.
	        TryToStartTutorialStep();
        }

        private void InitTutorialState()
        {
	        // The back button stays hidden until the builder steps are done; StarWasMoved reveals
	        // it.
	        if (_tutorialModel.LastCompletedStepIndex < TutorialStepId.LOBBY_CHOOSE_TILE)
	        {
		        _tileBackButtonTutorial.SetActive(false);
	        }
        }

        private void TryToStartTutorialStep()
        {
	        TutorialStep nextStep = _tutorialModel.GetNextStepByType(TutorialStepType.TileBuilder);
	        // Null when no TileBuilder step remains, so nothing starts.
	        if (nextStep != null) 
		        RunTutorialStep(nextStep.Index);
        }

        private void RunTutorialStep(int index)
        {
	        IEnumerator routine = null;
	        // Only the four builder ids (0–3) map to routines; any other index leaves routine
	        // null.
	        switch (index)
	        {
		        case TutorialStepId.BUILDER_CHOOSE_BLOCK:
			        routine = Step1_ChooseBlock();
			        break;
		        case TutorialStepId.BUILDER_PAINT_FIRST_EXPERIENCE:
			        routine = Step2_PaintFirstExperience();
			        break;
		        case TutorialStepId.BUILDER_RECURSIVE_PAINT_TWO_TILELAYERS:
			        routine = Step3_RecursivePaintTwoTileLayers();
			        break;
		        case TutorialStepId.BUILDER_RECURSIVE_PAINT_LAST_TILELAYER:
			        routine = Step4_RecursivePaintLastTileLayer();
			        break;
	        }

	        if (routine != null)
		        _tutorialView.StartCoroutine(routine);
        }

        private void CompleteStep()
        {
	        _tutorialModel.CompleteStep();
	        // Mirrors the tutorial index into user progression and saves it, so progress survives
	        // a reload.
	        _gameModel.UserProgression.TutorialStep = _tutorialModel.LastCompletedStepIndex;
	        _gameModel.SaveUserData();
        }

        private IEnumerator Step1_ChooseBlock()
        {
	        yield return new WaitForSeconds(0.5f);
	        var button = _gameTileSelectorTutorial.GetTileButtons().First().RectTransform;
	        // Blocks input everywhere but the first block button. Pressing it hides the tip and
	        // completes the step before looking up the next one, so GetNextStepByType moves past
	        // this step.
	        MainUI.instance.TutorialBlocker.BlockAllElse(button, () =>
	        {
		        MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
		        CompleteStep();
		        TryToStartTutorialStep();
	        });
	        MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(button.position, 180, new Vector3(0, 0.75f, 0));
        }

        private IEnumerator Step2_PaintFirstExperience()
        {
	        yield return new WaitForSeconds(0.6f);
	        _gameTileSelectorTutorial.PressBlockWithId(1);
	        MainUI.instance.TutorialBlocker.BlockTopBar();
	        // Selects the block at coordinate (7,0,1); First throws if no block has that
	        // coordinate.
	        var firstBlock = BlockManager.instance.Blocks.First(b => b.Coord == new Vector3Int(7, 0, 1));
	        var tip = firstBlock.transform.position;
	        MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(tip, -45, Vector3.zero, TutorialTipHand.HandTipType.Finger);
	        // The step completes on the next block pointer-down, whichever block it is.
	        BlockManager.instance.BlockPointerDown += OnFirstBlockPointerDown;
        }

        private void OnFirstBlockPointerDown(DraggbleObject unused)
        {
	        // Unsubscribes first so the handler runs only once.
	        BlockManager.instance.BlockPointerDown -= OnFirstBlockPointerDown;
	        CompleteStep();
	        TryToStartTutorialStep();
	        MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
        }
        
        protected override void RemoveEventHandlers()
        {
	        // Drops step handlers if the controller stops mid-step; removing a handler that was
	        // never added has no effect.
	        BlockManager.instance.BlockPointerDown -= OnFirstBlockPointerDown;
	        GameLogic.StarsPrizeReached -= OnFirstStarsReached;
	        base.RemoveEventHandlers();
        }

        private IEnumerator Step3_RecursivePaintTwoTileLayers()
        {
	        yield return new WaitForSeconds(0.1f);
	        GameLogic.StarsPrizeReached += OnFirstStarsReached;
	        // Two parallel triggers: the star prize ends the step, and the hint loop guides the
	        // player until then.
	        _lookForNextTipRoutine = _tutorialView.StartCoroutine(LookForUncompletedTiles()); 
        }

        private void OnFirstStarsReached(int amount, TileBlockView lastBlock)
        {
	        GameLogic.StarsPrizeReached -= OnFirstStarsReached;
	        // Locks input while the hint loop is stopped and the step is switched.
	        MainUI.instance.TutorialBlocker.BlockEverything();
	        _topPanelView.SetVisibleOfComponent(TopPanelComponentType.ENERGY, true);
	        _topPanelView.SetVisibleOfComponent(TopPanelComponentType.COINS, true);
	        
	        if (_lookForNextTipRoutine != null)
	        {
		        _tutorialView.StopCoroutine(_lookForNextTipRoutine);
		        // Nulled so clicks on a hint still showing are ignored.
		        _lookForNextTipRoutine = null;
	        }
	        
	        CompleteStep();
	        MainUI.instance.TutorialBlocker.BlockTopBar();
	        TryToStartTutorialStep();
        }

        protected override async void StarWasMoved()
        {
	        base.StarWasMoved();

	        // Acts only once every row is complete and the last completed step is the final
	        // builder step (3).
	        if (!AllRowLevelsCompleted() ||
	            _tutorialModel.LastCompletedStepIndex != TutorialStepId.BUILDER_RECURSIVE_PAINT_LAST_TILELAYER)
		        return;
	        
	        // Passed as a function so the progress view's animation task is read only when the
	        // wait starts.
	        Func<Task> tileProgressViewAnimationTaskFunc = () => _tileProgressView.AnimationResult;

	        // Waits for the progress animation but no longer than one second.
	        await WrapAnimationWithTimer(tileProgressViewAnimationTaskFunc, TimeSpan.FromSeconds(1));

	        // The controller may have stopped during the await; the UI is then left alone.
	        if (StopToken.IsCancellationRequested)
		        return;

	        _tileBackButtonTutorial.SetActive(true);
	        // Input is limited to the back button, and pressing it runs
	        // TileBackButtonViewOnClicked.
	        MainUI.instance.TutorialBlocker.BlockAllElse(_tileBackButtonTutorial.Transform, TileBackButtonViewOnClicked);
	        MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(_tileBackButtonTutorial.Transform.position, -45, new Vector3(-0.4f, -0.4f, 0));
	        // Ends the hint loop and any other coroutine running on the tutorial view.
	        _tutorialView.StopAllCoroutines();
	        
	        CompleteStep();	
        }

        private async Task WrapAnimationWithTimer(Func<Task> func, TimeSpan time)
        {
	        try
	        {
		        // Awaiting WhenAny returns whichever task finished first without rethrowing its
		        // fault or cancellation. The timer task is cancelled after the given time, so the
		        // wait ends at that limit even if the animation task never completes.
		        await Task
			        .WhenAny(func(),
			                 Task.Run(() =>
			                 {
				                 System.Threading.Tasks.TaskCompletionSource task = new System.Threading.Tasks.TaskCompletionSource();
				                 var cancellationTokenSource = new System.Threading.CancellationTokenSource();
				                 cancellationTokenSource.Token.Register(() => task.TrySetCanceled());
				                 cancellationTokenSource.CancelAfter(time);
				                 return task.Task;
			                 }));
	        }
	        catch (OperationCanceledException)
	        {
	        }
        }

        protected override void TileBackButtonViewOnClicked()
        {
	        base.TileBackButtonViewOnClicked();

	        // Completes a step only when the last completed index equals 5.
	        if (_tutorialModel.LastCompletedStepIndex == TutorialStepId.LOBBY_RECURSIVE_PAINT_LAST_TILELAYER)
		        CompleteStep();
        }

        #region Step4

        private IEnumerator Step4_RecursivePaintLastTileLayer()
        {
	        // Shows energy and coins here too, because OnStart can start this step directly
	        // without OnFirstStarsReached running first.
	        _topPanelView.SetVisibleOfComponent(TopPanelComponentType.ENERGY, true);
	        _topPanelView.SetVisibleOfComponent(TopPanelComponentType.COINS, true);
	        yield return new WaitForSeconds(0.1f);
	        _lookForNextTipRoutine = _tutorialView.StartCoroutine(LookForUncompletedTiles()); 
        }

        private IEnumerator LookForUncompletedTiles()
        {
	        // Realtime waits keep the loop's timing independent of Time.timeScale.
	        yield return new WaitForSecondsRealtime(2f);
	        var buttons = _gameTileSelectorTutorial.GetTileButtons();
	        // With no buttons at all the tip is hidden and the loop ends without restarting.
	        if (buttons == null || buttons.Count == 0)
	        {
		        MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
		        yield break;
	        }

	        var button = buttons.FirstOrDefault(b => !b.IsCompleted);
	        // No unfinished button, a hidden button, or the already selected one: the tip is
	        // hidden and the search restarts, polling every 2 seconds.
	        if (button == null || !button.IsActiveAndEnabled || button.IsSelected)
	        {
		        MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
		        _lookForNextTipRoutine = _tutorialView.StartCoroutine(LookForUncompletedTiles());
		        yield break;
	        }
	            
	        // Checks the same button again after half a second, since its state may have changed.
	        yield return new WaitForSecondsRealtime(0.5f);
	        if (button == null || !button.IsActiveAndEnabled || button.IsSelected)
	        {
		        MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
		        _lookForNextTipRoutine = _tutorialView.StartCoroutine(LookForUncompletedTiles());
		        yield break;
	        }
	        
	        // The loop stops here; the next search starts only when this hinted button is clicked.
	        MainUI.instance.TutorialBlocker.TutorialHand.SetTipOn(button.RectTransform.position, 180, new Vector3(0, 0.75f, 0));
	        
	        void buttonClicked_func()
	        {
	        }

	        // Starting from the empty local function gives buttonClicked a value the lambda below
	        // can capture.
	        Action buttonClicked = buttonClicked_func;
	        
	        // By the time this runs, buttonClicked holds the combined delegate, so this removal
	        // detaches the whole handler and it fires once.
	        buttonClicked += () =>
	        {
		        button.Clicked -= buttonClicked;
		        OnHintedButtonClicked(button);
	        };

	        button.Clicked += buttonClicked;
        }

        private void OnHintedButtonClicked(IBlockButtonTutorial button)
        {
	        // A hint left on a button does nothing while OnFirstStarsReached has the loop stopped.
	        if (_lookForNextTipRoutine == null)
		        return;
	        MainUI.instance.TutorialBlocker.TutorialHand.SetTipActive(false);
	        
	        RetriggerUncompletedHint();
        }
        
        /// <summary>
        /// Stops any loop still running before starting a fresh one, so at most one loop is
        /// tracked.
        /// </summary>
        private void RetriggerUncompletedHint()
        {
	        if (_lookForNextTipRoutine != null)
	        {
		        _tutorialView.StopCoroutine(_lookForNextTipRoutine);
		        _lookForNextTipRoutine = null;
	        }
	        
	        _lookForNextTipRoutine = _tutorialView.StartCoroutine(LookForUncompletedTiles());
        }

        #endregion
    }
}
