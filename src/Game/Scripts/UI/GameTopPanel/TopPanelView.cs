/*
 * Unity view for the game screen's top panel, connecting tile clicks and resource displays to the
 * rest of the game. Start subscribes to TileManager tile clicks and enables the per-frame DoUpdate
 * event. A click goes through TryGoToTile, which asks the game model whether the tile is bought or
 * VIP and raises an event for the VIP popup, the energy popup or a tile access attempt. Other
 * members toggle coin, energy and star widgets, show the lock overlay for locked maps, find the
 * next world that can be unlocked, and build fly-to-counter animation data for rewards.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Core.HyperEngine.Scripts.Engine;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using Infra.AtoB;
using UnityEngine;
using Zenject;

namespace Game.Scripts.UI.GameTopPanel
{
    public class TopPanelView : MonoSingleton<TopPanelView>, ITopPanelView, Infra.AudioManager.IViewAudioRequester, IVipPopupEvent
    {
        [Inject] private IBlockBoxView _blockBoxView;
        [Inject] private ICoinsView _coinsView;
        [Inject] private IWorldNavigationBarView _worldNavigationBarView;
        [Inject] private IUserModel _userModel;
        [Inject] private IGameModel _gameModel;

        [SerializeField] private global::Game.Scripts.Data.GameResourcesConfig _gameResourcesConfig;
        [SerializeField] private VipSubscriptionConfig _vipSubscriptionConfig;

        [Header("Game resources views")] 
        [SerializeField] private StarsView _starsView;
        [SerializeField] private GameObject _coinsViewContainer;
        [SerializeField] private GameObject _energyViewContainer;

        [SerializeField] private UIAppearance _currencyAppearance;

        [SerializeField] private LockMapView _lockMapView;
        [SerializeField] private LockMapView _galleryLockMapView;
        private LockMapView _currentLockMapView;

        private bool _isConfigsInitialized = false;

        [SerializeField] private BesierPointInput _startAnimationPoint;
        [SerializeField] private BesierPointInput _finishCoinAnimationPoint;
        [SerializeField] private BesierPointInput _finishEnergyAnimationPoint;

        [SerializeField] private MotionPresetScriptable _flyingMotionPreset;

        /// <summary>
        /// The bool tells listeners whether the access should spend energy; it is true only on the
        /// path where no popup is opened for an unbought tile.
        /// </summary>
        public event Action<Vector2Int, bool> AttemptTileAccess;
        public event Action<string> VipPopupShown;
        public event Action<Vector2Int> OpenTilePopup;
        public event Action<string> OpenMapUnlockAnimationPopup;
        public event Action DoUpdate;
        public event Action<int, global::Assets.Core.HyperEngine.Scripts.Meta.BlockEnergyType, string> DoUpdateEnergy;

        /// <summary>
        /// Write-only; forwards the audio manager to the block box and coin views.
        /// </summary>
        public Infra.AudioManager.IViewAudioManager ViewAudioManager
        {
            set
            {
                _blockBoxView.ViewAudioManager = value;
                _coinsView.ViewAudioManager = value;
            }
        }
        
        public event Action<AtoBDataExtended> TestAnimation;

        /// <summary>
        /// Set by CheckIsNextWorldAvailable to the first locked world that the current stars can
        /// unlock, or null when there is none.
        /// </summary>
        public WorldState NextUnlockWorld { get; private set; }

        public string BlockBoxTimerValue => _blockBoxView.TimeValue;

        public RectTransform CollectButton => _coinsView.CollectButton;

        public BesierPointInput CoinsBesierPoint => _coinsView.Point;

        public BesierPointInput BlockBoxBesierPoint => _blockBoxView.Point;

        /// <summary>
        /// Updates stay off until this has run, so DoUpdate never fires before the tile click
        /// subscription exists.
        /// </summary>
        private void Start()
        {
            TileManager.instance.TileClicked += HandleOnTileClicked;
            _isConfigsInitialized = true;
        }

        private void Update()
        {
            if (!_isConfigsInitialized) return;
            DoUpdate?.Invoke();
        }

        public void SetActive(bool value) {
            gameObject.SetActive(value);
        }

        /// <summary>
        /// IsTileBoughByEnergy also sets the injected model's current level state, and
        /// GetCurrentTileData makes the clicked tile current, before the checks. A VIP tile not yet
        /// fully completed shows the VIP popup to users without a subscription, whatever its bought
        /// state. Otherwise a bought tile is entered without spending, and an unbought one either
        /// opens the energy popup or, with popups off, requests access that spends energy. The
        /// return value is the bought flag in every branch.
        /// </summary>
        public bool TryGoToTile(Vector2Int coords, bool shouldOpenPopup = true)
        {
            var isTileBought = _gameModel.IsTileBoughByEnergy(coords);
            var tileChecked = GameLogic.instance.GameModel.GetCurrentTileData(coords);

            if (!GameLogic.instance.GameModel.CurrentLevelState.AllLevelsCompleted(tileChecked.Height)
                && tileChecked.IsVIP
                && !_userModel.IsVIPSubscribed)
            {
                VipPopupShown?.Invoke("Pressed premium level");
            }
            else if (isTileBought)
            {
                AttemptAcquireTileAccess(coords, false);
            }
            else if(shouldOpenPopup)
            {
                OpenSpentEnergeForColorTilePopup(coords);
            }
            else
            {
                AttemptAcquireTileAccess(coords, true);
            }

            return isTileBought;
        }

        /// <summary>
        /// Coins and energy share a switch: the COINS case activates or deactivates both containers
        /// but leaves energy at alpha 0, so energy shows only after a later ENERGY call sets alpha
        /// to 1. Types not listed are ignored.
        /// </summary>
        public void SetVisibleOfComponent(TopPanelComponentType type, bool visible)
        {
            switch (type)
            {
                case TopPanelComponentType.COINS:
                    _energyViewContainer.GetComponent<CanvasGroup>().alpha = 0;
                    _energyViewContainer.SetActive(visible);
                    _coinsViewContainer.SetActive(visible);
                    break;
                case TopPanelComponentType.ENERGY:
                    _energyViewContainer.GetComponent<CanvasGroup>().alpha = visible ? 1 : 0;
                    break;
                case TopPanelComponentType.STARS:
                    _starsView.SetActive(visible);
                    break;
                
            }
        }

        public void HideAllComponents()
        {
            SetVisibleOfComponent(TopPanelComponentType.COINS, false);
            SetVisibleOfComponent(TopPanelComponentType.ENERGY, false);
            SetVisibleOfComponent(TopPanelComponentType.STARS, false);
        }

        private void OpenSpentEnergeForColorTilePopup(Vector2Int coords)
        {
            OpenTilePopup?.Invoke(coords);
        }
        
        public void ShowCurrencyBar(bool show)
        {
            _currencyAppearance.Show(show, true);
        }

        public void AttemptAcquireTileAccess(Vector2Int coords, bool spendEnergy)
        {
            AttemptTileAccess?.Invoke(coords, spendEnergy);
        }

        /// <summary>
        /// Ignores clicks on objects that are not TileView, and always allows the popup for clicked
        /// tiles.
        /// </summary>
        private void HandleOnTileClicked(DraggbleObject worldTile)
        {
            var worldTileView = worldTile as TileView;
            if (worldTileView == null) return;

            TryGoToTile(worldTileView.Placement);
        }

        /// <summary>
        /// Updates the stored amount in GameManager and then the counter; UpdateCoinsAmountView
        /// changes only the counter.
        /// </summary>
        public void UpdateCoinsAmount(double coinsAmount)
        {
            GameManager.instance.UpdateCoinsAmount(coinsAmount);
            UpdateCoinsAmountView(coinsAmount);
        }

        public void UpdateCoinsAmountView(double coinsAmount)
        {
            _coinsView.CoinAmount = coinsAmount;
        }
        

        /// <summary>
        /// Only raises DoUpdateEnergy; listeners apply the new amount.
        /// </summary>
        public void UpdateEnergyAmount(int updatedEnergyAmount, global::Assets.Core.HyperEngine.Scripts.Meta.BlockEnergyType blockEnergyType,
            string triggeredBy)
        {
            DoUpdateEnergy?.Invoke(updatedEnergyAmount, blockEnergyType, triggeredBy);
        }

        public void SetStars(int amount)
        {
            _starsView.SetStars(amount);
        }

        private bool CheckIfCurrentMapIsUnlocked()
        {
            return _gameModel.GetWorldState(_gameModel.CurrentMapDescription).IsMapUnlocked;
        }

        /// <summary>
        /// Hides both overlays first so only one is ever visible; the gallery variant is used while
        /// the navigation bar is in gallery mode.
        /// </summary>
        private void ShowLockMapView(int availableStars, int requiredStars)
        {
            HideLockMapViews();
            var lockMapView = _worldNavigationBarView.IsGallery ? _galleryLockMapView : _lockMapView;
            lockMapView.SetStarsAmount(availableStars, requiredStars);
            lockMapView.SetActive(true);
        }

        private void HideLockMapViews()
        {
            _lockMapView.SetActive(false);
            _galleryLockMapView.SetActive(false);
        }

        /// <summary>
        /// For an unlocked map this also refreshes the next-world flag on GameUIManager, which in
        /// turn updates NextUnlockWorld. A locked map shows the overlay with collected stars
        /// against the map's requirement.
        /// </summary>
        public void HandleLockedMap()
        {
            if (CheckIfCurrentMapIsUnlocked())
            {
                GameUIManager.instance.IsNextWorldAvailable = CheckIsNextWorldAvailable();
                HideLockMapViews();
            }
            else
            {
                ShowLockMapView(GameManager.instance.StarsCollected,
                    GameLogic.instance.GameModel.CurrentMapData.RequiredStarsAmount);
            }
        }

        /// <summary>
        /// A world qualifies when it is locked and its required stars do not exceed those
        /// collected. With 12 stars, locked worlds needing 10 and 20 give one match, the world
        /// needing 10, so the result is true.
        /// </summary>
        public bool CheckIsNextWorldAvailable()
        {
            var starsCollected = GameManager.instance.StarsCollected;

            var models = GameLogic.instance.GameModel.GetWorldStates().FindAll((worldState) =>
            {
                return !worldState.IsMapUnlocked
                       && !(worldState.RequiredStars > starsCollected);
            });

            NextUnlockWorld = models.FirstOrDefault();
            return models.Count > 0;
        }
        
        /// <summary>
        /// Builds the animation data, raises TestAnimation with it and returns it too. Motion data
        /// is left null when no preset is assigned.
        /// </summary>
        public AtoBDataExtended PrepareDataToAnimate(GameObject rewardPrefub, int count, ColorGarden.RewardType type)
        {
            var dataToAnimate = new AtoBDataExtended();
            // A coin reward flies to the coin point, and every other type flies to the energy
            // point.
            dataToAnimate.segment = AtoBUtiles.CalculateSegment(_startAnimationPoint,
                type == ColorGarden.RewardType.Coin ? _finishCoinAnimationPoint : _finishEnergyAnimationPoint, Camera.main, 5f);
            dataToAnimate.count = count;
            dataToAnimate.movingObject = rewardPrefub;
            dataToAnimate.motionData = _flyingMotionPreset == null ? null : _flyingMotionPreset.Data;
            TestAnimation?.Invoke(dataToAnimate);
            return dataToAnimate;
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
    }
}
