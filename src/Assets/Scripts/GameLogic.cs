/*
 * Wires block metadata and the game model together at startup and relays world-level actions.
 * Awake copies every block metadata entry into a container keyed by block Id for TileMapDrawer,
 * then initialises the injected model from the game data asset. Start subscribes to the model's
 * map-loaded event. That handler sets the navigation bar title, starts TileManager's map-loading
 * coroutine and saves the map id. Navigation and trigger methods only delegate to the model or
 * raise events.
 */
using System;
using System.Collections.Generic;

using ColorGarden;

using Core.HyperEngine.Scripts.Engine;

using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;

using Game.Scripts.Model;

using UnityEngine;

using Zenject;

namespace Assets.Scripts
{
    public interface IGameLogicView
    {
        event Action<Vector2Int, bool> LoadTileRequest;

        GameModel GameModel { get; }

        void NavigateWorld(NavigationButtonSign direction);

        void TriggerDecorationsComplete();

        void TriggerStarsPrizeReach(int amount, TileBlockView lastBlock);
    }

    /// <summary>
    /// This Class handles Views and Models and Moves all the info between them. It handles all the business logic for the game.
    /// </summary>
    public class GameLogic : MonoSingleton<GameLogic>, IGameLogicView
    {
        public event Action<Vector2Int, bool> LoadTileRequest;
        public event Action DecorationsCompleted;
        /// <summary>
        /// Static, so subscribers are shared by all instances and stay attached until they
        /// unsubscribe.
        /// </summary>
        public static event Action<int, TileBlockView> StarsPrizeReached;

        [Inject] private IWorldNavigationBarView _worldNavigationBarView;
        [Inject] private IGameModel _injectedGameModel;

        [SerializeField] public TextAsset _gameData;
        public WorldAccess[] WorldsAccess;

        public GameModel GameModel { get { return _gameModel; } }

        [Serializable]
        public class WorldAccess
        {
            public string Id;
            public TextAsset JsonAsset;
        }
        
        private GameModel _gameModel;


        #region Initialization

        private void InitMapAndBlocks()
        {
            BlockContainerData container = new BlockContainerData();
            container._blocks = new Dictionary<int, BlockData>();

            foreach (var block in BlockManager.instance.BlocksMetadata)
            {
                // Dictionary.Add throws if two metadata entries share an Id.
                container._blocks.Add(block.Id, block);
            }

            ColorGarden.TileMapDrawer.SetBlockContainer(container);
            // Throws InvalidCastException if the injected model is not the concrete GameModel; the
            // field must already be injected when Awake runs.
            _gameModel = (GameModel) _injectedGameModel;
            _gameModel.Init(_gameData);
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            InitMapAndBlocks();
        }

        protected override void InternalInit()
        {

        }

        protected override void InternalOnDestroy()
        {
        }

        public void LoadTile(Vector2Int levelPlacement, bool spendEnergy = false)
        {
            // Nothing happens when no listener is attached.
            LoadTileRequest?.Invoke(levelPlacement, spendEnergy);
        }

        private void OnMapDataLoaded(MapDescription map)
        {
            GameUIManager.instance.WorldNavBarTitel = map.name;
            // Loads the model's current map data rather than the description passed in.
            StartCoroutine(TileManager.instance.LoadMap(_gameModel.CurrentMapData));
            GameManager.instance.SaveLastMapLoaded(map.id);
        }

        public void NavigateWorld(NavigationButtonSign direction)
        {
            switch (direction)
            {
                case NavigationButtonSign.Left:
                    _gameModel.LoadPrevWorld();
                    break;
                case NavigationButtonSign.Right:
                    _gameModel.LoadNextWorld();
                    break;
            }
        }

        public void TriggerDecorationsComplete()
        {
            DecorationsCompleted?.SafeInvoke();
        }

        public void TriggerStarsPrizeReach(int amount, TileBlockView lastBlock)
        {
            StarsPrizeReached?.SafeInvoke(amount, lastBlock);
        }

        #region Misc

        private void Start()
        {
            // Subscribed in Start, after Awake has set _gameModel; map loads raised before this
            // are not handled here.
            _gameModel.OnMapDataIsLoaded += OnMapDataLoaded;
        }

        #endregion
    }
}
