/*
 * Runs one coloring session on a tile. OnStart starts the child controllers, shows the tile views
 * and calls Initialize, which builds the blocks through the BlockManager singleton and restores
 * the current row from saved state. GameModel holds the shared progress: CurrentYHeight is the row
 * being colored, and CurrentTiles counts the blocks left in it. Each block tap goes through
 * OnBlockClicked, which pays for decoration blocks, colors the block, advances the row when the
 * count reaches zero, awards stars, checks for completion and saves. The back button sends
 * analytics and saves only if something was colored, then completes the controller.
 */
using System;
using Assets.Scripts;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Player;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using Infra.AtoB;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;


namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// Marker event with no data, dispatched at the tile and base-level completion points.
    /// </summary>
    public class LevelCompletedEvent
    {
    }

    /// <summary>
    /// Carries the row height that the view should lay out for.
    /// </summary>
    public class TileLayoutChangedEvent
    {
        public int LayoutHeight { get; set; }

        public TileLayoutChangedEvent(int layoutHeight)
        {
            LayoutHeight = layoutHeight;
        }
    }

    public class BlockCompletedEvent
    {
        public int BlockId { get; set; }

        public BlockCompletedEvent(int blockId)
        {
            BlockId = blockId;
        }
    }

    public class TileBuilderResult
    {
    }

    public class TileBuilderController : ControllerWithResultBase<TileBuilderResult>
    {
        protected readonly GameModel _gameModel;

        private TileBuilderData _data;

        private readonly IGameLogicView _gameLogicView;
        private readonly IGameUIManager _gameUiManager;
        private readonly IGameManager _gameManager;
        private readonly ITileProgressView _tileProgressView;
        private readonly ITileBackButtonView _tileBackButtonView;
        private readonly IPanner _panner;
        private readonly IUserDataService _userDataService;

        private readonly IUserModel _userModel;

        private readonly IAudioManager _audioManager;
        private readonly ITilerBuilderView _tileBuilderView;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Per-session analytics values, reset by Initialize on every start.
        /// </summary>
        private float _startPlayTime;
        private bool _isColored;
        private int _earnedStarsPerPlaySession;
        private double _coinsSpendPerPlaySession;
        /// <summary>
        /// True while a star animation started by OnAnimateStars has not reported completion.
        /// </summary>
        private bool _isAtoBStarted;

        public TileBuilderController(ControllerFactory controllerFactory, IGameLogicView gameLogicView, IGameUIManager gameUiManager,
            IGameManager gameManager, ITileProgressView tileProgressView, ITileBackButtonView tileBackButtonView, IPanner panner,
            IUserModel userModel, IUserDataService userDataService, IAudioManager audioManager, ITilerBuilderView tileBuilderView,  IAnalyticsService analyticsService) : base(controllerFactory)
        {
            _gameModel = gameLogicView.GameModel;
            _gameLogicView = gameLogicView;
            _gameUiManager = gameUiManager;
            _gameManager = gameManager;
            _tileProgressView = tileProgressView;
            _tileBackButtonView = tileBackButtonView;
            _panner = panner;
            _userDataService = userDataService;
            _userModel = userModel;
            _audioManager = audioManager;
            _tileBuilderView = tileBuilderView;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Child controllers start before Initialize, which then sets screen state, blocks and
        /// stars on views that are already shown.
        /// </summary>
        protected override void OnStart()
        {
            CreateAndStart<TopPanelController>();
            CreateAndStart<BlockSelectorController>(new BlockSelectorData(_data.LevelPlacement));
            CreateAndStart<TileController>();
            CreateAndStart<ShareTileController>();
            CreateAndStart<SaveDataController>();
            
            _tileBuilderView.ResetPos(true);
            
            _tileProgressView.SetActive(true);
            _tileBackButtonView.SetActiveAnimated(true);

            _tileBuilderView.SetActive(true);
            
            _tileProgressView.IsWellDone = false;  
            
            Initialize();
        }

        protected override void OnStop()
        {
            _audioManager.StopSounds("TileBuilder", true);
            _tileProgressView.SetActive(false);
            _tileBackButtonView.SetActiveAnimated(false);
            _gameUiManager.ExitGame();
            
            BlockManager.instance.Show( false);
            _tileBuilderView.ResetPos(true);
            _tileBuilderView.SetActive(false);
            
            base.OnStop();
        }

        protected override void SetArg(object arg)
        {
            // OnStart reads _data, so it must hold a TileBuilderData by then. Any other argument
            // type throws InvalidCastException here.
            _data = (TileBuilderData) arg;
        }

        /// <summary>
        /// The BlockManager handlers are subscribed in Initialize rather than here, but
        /// RemoveEventHandlers also removes them.
        /// </summary>
        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _gameUiManager.StarArrived += GameUiManagerOnStarArrived;
            _tileBackButtonView.Clicked += TileBackButtonViewOnClicked;
            _gameManager.VipPurchaseCompleted += GameManagerOnVipPurchaseCompleted;
            _gameManager.AnimateStars += OnAnimateStars;
        }

        protected override void RemoveEventHandlers()
        {
            _gameUiManager.StarArrived -= GameUiManagerOnStarArrived;
            _tileBackButtonView.Clicked -= TileBackButtonViewOnClicked;
            _gameManager.VipPurchaseCompleted -= GameManagerOnVipPurchaseCompleted;
            _gameManager.AnimateStars -= OnAnimateStars;
            BlockManager.instance.BlockPointerDown -= OnBlockClicked;
            BlockManager.instance.BlockClicked -= OnBlockClicked;
            base.RemoveEventHandlers();
        }

        private void GameManagerOnVipPurchaseCompleted()
        {
            Complete(new TileBuilderResult());
        }

        private void Initialize()
        {
            GameUIManager.instance.SetState(ScreenStates.TileTop );
            
            _startPlayTime = Time.realtimeSinceStartup;
            _isColored = false;
            _earnedStarsPerPlaySession = 0;
            _coinsSpendPerPlaySession = 0;
            
            TileMapData activeTileData = _gameModel.GetCurrentTileData(_data.LevelPlacement.x, _data.LevelPlacement.y);

            TileState currentState = _gameModel.SetCurrentLevelState(_data.LevelPlacement);
            
            // Unsubscribing before subscribing keeps exactly one handler per event if Initialize
            // runs again. Removing a handler that was never added does nothing.
            BlockManager.instance.BlockPointerDown -= OnBlockClicked;
            BlockManager.instance.BlockClicked -= OnBlockClicked;
            BlockManager.instance.BuildAllBlocksForTile( activeTileData, currentState);
            BlockManager.instance.BlockPointerDown += OnBlockClicked;
            BlockManager.instance.BlockClicked += OnBlockClicked;
            BlockManager.instance.Show( true);

            // Resumes from the saved completed height, so a tile left after two finished rows
            // restarts on row 2.
            _gameModel.CurrentYHeight = currentState.CompletedHight;
            
            // When the saved height already equals the level Height, no remaining-block count is
            // loaded, and the layout uses the decoration height.
            bool isAlreadyCompleted = AllRowLevelsCompleted();
            if (!isAlreadyCompleted)
            {
                _gameModel.CurrentTiles = _gameModel.GetCurrentLevelAllRemainingBlocksForHeightLevel(_gameModel.CurrentYHeight);
                // Handles a row that has no blocks left on entry the same way a finishing tap
                // would.
                CheckLevelComplete();
            }
            DispatchDivingEvent(new TileLayoutChangedEvent(isAlreadyCompleted ? TileMapData.DECORATION_HEIGHT : currentState.CompletedHight ));// must be after check all level is it might assign wrong hight to BlockScontainer in View
            _tileProgressView.AddStars(_gameModel.CurrentLevelState.EarnedStars, false);
            _tileProgressView.SetStarsProgress(_gameModel.CalculateStarProgression());

            if (isAlreadyCompleted)
            {
                _tileProgressView.IsWellDone = true;
            }

            GameUIManager.instance.updateAllStars();
            _panner.EnteredGameMode();
            
            if (_data.SpendEnergy)
            {
                // Random.Range with ints excludes the upper bound, so this picks sound 0 or 1.
                string soundCode = $"NewTileSelectPopup_{UnityEngine.Random.Range(0, 2)}";
                _audioManager.PlaySound(soundCode, "TileBuilder", PlayType.OneShot);
            }
            
            SendTileStartedAnalytics(_data.SpendEnergy);
        }

        private void SendTileStartedAnalytics(bool spendEnergy)
        {
            // The tile cost is reported as zero when entering did not spend energy.
            TileStartedEventData analyticksData = new TileStartedEventData
            {
                MapId = _gameModel.CurrentMapDescription.id,
                TileCost = spendEnergy ? _gameModel.CurrenLevelData.EnergyCost : 0,
                TileId = _gameModel.CurrentLevelState.GetTileStateKey(),
                IsVip = _gameModel.CurrenLevelData.IsVIP
            };

            _analyticsService.SendTileStartedEvent(analyticksData);
        }

        private void SendTilePlayedAnalytics()
        {
            TilePlayedAnalytics analyticksData = new TilePlayedAnalytics
            {
                StarsWon = _earnedStarsPerPlaySession,
                MapId = _gameModel.CurrentMapDescription.id,
                TotalStarsWon = _gameModel.CurrentLevelState.EarnedStars,
                MissingBlockAmount = GetMissingBlocksAmount(),
                PlayLength = Time.realtimeSinceStartup - _startPlayTime,
                MissingBlocks = _gameModel.GetMissingBlocks(_gameModel.CurrentLevelState, _gameModel.CurrenLevelData),
                TileId = _gameModel.CurrentLevelState.GetTileStateKey(),
                IsVip = _gameModel.CurrenLevelData.IsVIP,
                CoinsSpend = _coinsSpendPerPlaySession,
                IsFinished = _gameModel.CurrentLevelState.EarnedStars == GameModel.MaxStarsAmount
            };

            // Adds this session's coin spending to the level state. This runs only on the
            // back-button path when something was colored.
            _gameModel.CurrentLevelState.CoinsSpent += _coinsSpendPerPlaySession;
            _analyticsService.SendTilePlayedEvent(analyticksData);
        }

        /// <summary>
        /// Sums the remaining blocks over rows 0 to Height - 1, so rows with 2, 0 and 5 left give
        /// 7.
        /// </summary>
        private int GetMissingBlocksAmount()
        {
            int amount = 0;
            for (int i = 0; i < _gameModel.CurrenLevelData.Height; i++)
            {
                amount += _gameModel.GetCurrentLevelAllRemainingBlocksForHeightLevel(i);
            }

            return amount;
        }

        private void CheckLevelComplete()
        {
            // Does nothing while the current row still has blocks.
            if (_gameModel.CurrentTiles == 0)
            {
                _tileBuilderView.ResetPos(false);
                // Reaching the decoration height means the base rows are done, and reaching the
                // level Height means every row is done. Otherwise the next row is revealed and its
                // block count is loaded.
                if (_gameModel.CurrentYHeight == TileMapData.DECORATION_HEIGHT)
                {
                    BaseLevelFinished();
                }
                else if(AllRowLevelsCompleted())
                {
                    DispatchDivingEvent(new LevelCompletedEvent());
                    _audioManager.PlaySound("TileCompleted", "TileBuilder", PlayType.OneShot);
                    _gameLogicView.TriggerDecorationsComplete();
                }
                else
                {
                    BlockManager.instance.SetRowVisibility(_gameModel.CurrentYHeight, true);
                    _gameModel.CurrentTiles = _gameModel.GetAllBlocksForHeightLevel(_gameModel.CurrentYHeight, _gameModel.CurrenLevelData);
                    DispatchDivingEvent(new TileLayoutChangedEvent(_gameModel.CurrentYHeight));
                }
            }
        }

        protected bool AllRowLevelsCompleted()
        {
            // True once CurrentYHeight has been advanced to, or restored at, the level Height.
            return _gameModel.CurrenLevelData.Height == _gameModel.CurrentYHeight;
        }

        protected virtual void TileBackButtonViewOnClicked()
        {
            _audioManager.PlaySound("ButtonClicked");

            // The analytics and the server save are skipped when nothing was colored this session.
            if (_isColored)
            {
                SendTilePlayedAnalytics();
                SaveUserDataToServer();
            }

            // Updates the star display now instead of waiting for the animation's completion
            // callback.
            if (_isAtoBStarted)
            {
                StarWasMoved();
            }
            
            Complete(new TileBuilderResult());
        }

        private void GameUiManagerOnStarArrived(int count)
        {
            _tileProgressView.AddStars(count);

            if (AllRowLevelsCompleted())
            {
                _tileProgressView.IsWellDone = true;
            }
        }

        private void SaveUserDataToServer()
        {
            _gameModel.SaveUserData();
            _userDataService.SaveUserData(_gameModel.UserProgression, StopToken);
        }
        
        private async void BaseLevelFinished()
        {
            // Saves the tile state before checking whether the next row has blocks.
            _gameModel.SaveTile( _gameModel.CurrentLevelState);

            // Returns true when the row at CurrentYHeight still has blocks. Only that case plays
            // the level-complete animation and reveals the row.
            bool allTileCompleted = StartAdvanceLevel();
            if (!allTileCompleted)
            {
                return;
            }
            
            
            DispatchDivingEvent(new LevelCompletedEvent());
            // The row is revealed only after the animation has been awaited.
            await _gameUiManager.ShowLevelCompleteAnimation(StopToken);
            DispatchDivingEvent(new TileLayoutChangedEvent(_gameModel.CurrentYHeight));
            BlockManager.instance.SetRowVisibility( _gameModel.CurrentYHeight, true);
        }
        
        private  bool StartAdvanceLevel()
        {
            int amountBlocksLeft = _gameModel.GetAllBlocksForHeightLevel(_gameModel.CurrentYHeight, _gameModel.CurrenLevelData);
            if (amountBlocksLeft == 0) //for case when one of rows is already complete in the moment when base level is completed
            {
                // Jumping CurrentYHeight to Height makes AllRowLevelsCompleted true, which ends
                // the tile.
                _gameModel.CurrentYHeight = _gameModel.CurrenLevelData.Height;
                DispatchDivingEvent(new LevelCompletedEvent());
                _gameLogicView.TriggerDecorationsComplete();
                _tileProgressView.IsWellDone = true;
                return false;
            }

            _gameModel.CurrentTiles = amountBlocksLeft;
            return true;
        }
        
        private void OnBlockClicked(DraggbleObject dragObj)
        {
            TileBlockView block = dragObj as TileBlockView;
            // Payment comes first. When it fails, nothing is colored, counted or saved.
            if (!TryToBuyDecoration(block))
            {
                ShowOutOfCoinsPopup();
                return;
            }
            
            // The sound plays only when ColorIt returns true. Random.Range(0, 9) picks one of
            // sounds 0 to 8.
            if (block.ColorIt())
            {
                _audioManager.PlaySound($"Coloring_{UnityEngine.Random.Range(0, 9)}", "TileBuilder", PlayType.OneShot);
            }
            
            _isColored = true;
            _gameModel.CurrentTiles--;
            // BlockCompletedEvent fires when ReduceRequirementOfType, given the block id and its
            // row, returns true.
            if (BlockManager.instance.ReduceRequirementOfType(block.Id, block.Coord.y))
            {
                DispatchDivingEvent(new BlockCompletedEvent(block.Id));
            }
            // The row must advance before the star and completion checks, since both read
            // CurrentYHeight. For example, finishing row 1 makes it 2, and CheckLevelComplete then
            // reveals row 2.
            UpdateLevelRow();
            CheckUserBenefitsAfterColoring(block);
            CheckLevelComplete();
            // Saved after the checks, so the stored height is the possibly advanced one.
            SaveBlock(block);
            _tileProgressView.SetStarsProgress(_gameModel.CalculateStarProgression());
        }

        private async void ShowOutOfCoinsPopup()
        {
            var result = await this.CreateAndAddController<OutOfCoinsPopupController, PopupControllerResult>("OutOfCoins");
            // The payment page opens only when the popup completed and was submitted, and it is
            // not awaited.
            if(result.IsCompleted && result.Result.Submitted)
            {
                this.CreateAndAddController<PaymentPageController, ControllerResultBase>("OutOfCoinsPopup/RefillClicked");
                
            }
        }

        private void SaveBlock(TileBlockView block)
        {
            GameManager.instance.SaveBlockState(_gameModel.CurrentLevelState, block, _gameModel.CurrentYHeight);
        }

        private bool TryToBuyDecoration(TileBlockView block)
        {
            // Only blocks at or above the decoration height cost coins, and all others are free.
            if (block.DecorationLevel >= TileMapData.DECORATION_HEIGHT)
            {
                bool isEnough = TryToBuyDecoration(_gameModel.CurrenLevelData.DecorationCost);
                if (isEnough)
                {
                    // Session spending grows only when the purchase succeeds.
                    _coinsSpendPerPlaySession += _gameModel.CurrenLevelData.DecorationCost;
                }
                return isEnough;
            }

            return true;
        }
        
        private bool TryToBuyDecoration(float price)
        {
            // With 50 coins, a cost of 30 leaves 20. A cost of 60 gives -10, so nothing is
            // charged. An exact match leaves 0 and succeeds.
            double left = GameManager.instance.GetPaidCoinsAmount() - price;
            if (left < 0)
            {
                return false;
            }
            
            GameManager.instance.UpdateCoinsAmount(left);
            TopPanelView.instance.UpdateCoinsAmount(GameManager.instance.GetPaidCoinsAmount());
            
            return true;
        }

        private void UpdateLevelRow()
        {
            if (_gameModel.CurrentTiles == 0)
            {
                _gameModel.CurrentYHeight++;
            }
        }

        private void CheckUserBenefitsAfterColoring(TileBlockView block)
        {
            // First star: the last base row was just finished, so UpdateLevelRow moved the height
            // up to the decoration height, and no star is held yet.
            if (_gameModel.CurrentTiles == 0 && _gameModel.CurrentYHeight == TileMapData.DECORATION_HEIGHT && _gameModel.CurrentLevelState.EarnedStars == 0)
            {
                _gameLogicView.TriggerStarsPrizeReach(1, block);
                _audioManager.PlaySound("FlyingStar", "TileBuilder", PlayType.OneShot);
                _gameModel.UpdateEarnedStarsAndHarvesting(1);
                _earnedStarsPerPlaySession++;
            }
            else if (_gameModel.CurrentYHeight == TileMapData.DECORATION_HEIGHT && _gameModel.IsHalfOfRowAlreadyCompleted() && _gameModel.CurrentLevelState.EarnedStars == 1)
            {
                // Second star: the player is in the decoration row, half of it is done and exactly
                // one star is held. The call passes 2, one above the stars held.
                _gameLogicView.TriggerStarsPrizeReach(1, block);
                _audioManager.PlaySound("FlyingStar", "TileBuilder", PlayType.OneShot);
                _gameModel.UpdateEarnedStarsAndHarvesting(2);
                _earnedStarsPerPlaySession++;
            }

            // This check is outside the chain above, so finishing the last row can award the
            // remaining stars in the same tap. The gap is read before
            // UpdateEarnedStarsAndHarvesting runs.
            if (AllRowLevelsCompleted() && _gameModel.CurrentLevelState.EarnedStars < GameModel.MaxStarsAmount)
            {
                _gameLogicView.TriggerStarsPrizeReach(GameModel.MaxStarsAmount - _gameModel.CurrentLevelState.EarnedStars, block);
                _audioManager.PlaySound("FlyingStar", "TileBuilder", PlayType.OneShot);
                _earnedStarsPerPlaySession += GameModel.MaxStarsAmount - _gameModel.CurrentLevelState.EarnedStars;
                _gameModel.UpdateEarnedStarsAndHarvesting(GameModel.MaxStarsAmount);
            }
        }

        private async void OnAnimateStars(AtoBDataBase atoBData)
        {
            _userModel.AddStars(1);
            // StarWasMoved runs when all items arrive. The flag lets the back button run it if the
            // player leaves earlier.
            atoBData.onCompleteAllItems = StarWasMoved;
            _isAtoBStarted = true;

            var result = await this.CreateAndAddController<AtoBController, ControllerResultBase>(atoBData);

            // Once the controller has stopped, the flag is left as it was.
            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            // Stays true only if the animation controller did not complete.
            _isAtoBStarted = !result.IsCompleted;
        }

        protected virtual void StarWasMoved()
        {
            // Guards against a null level state. Stars-changed is raised either way.
            if (_gameModel.CurrentLevelState != null)
            {
                int starsAmount = _gameModel.CurrentLevelState.EarnedStars;

                _gameUiManager.UpdateTopPanelStars(starsAmount);
            }

            _userModel.InvokeStarsChanged();
        }
    }
}
