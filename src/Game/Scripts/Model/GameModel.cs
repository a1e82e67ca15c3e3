/*
 * Keeps the player's map and tile progress and computes star and block figures for the level being
 * coloured. Game config is parsed by Init and is needed by every map lookup. Map JSON is found
 * through GameLogic's world access list. LoadWorld sets the current map, and GetCurrentTileData
 * and SetCurrentLevelState then pick the level that the block-counting and star methods read. Tile
 * and world states are created on demand in the player's persisted progress, and the Save methods
 * write that progress out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden;
using Core.HyperEngine.Scripts.Engine;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game.RecommendLevel;
using MideRel.Utils;
using RSG;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Game.Scripts.Model
{
    public class GameModel : IGameModel
    {
        /// <summary>
        /// Upper bound for stars on one level; UpdateEarnedStarsAndHarvesting reads one harvesting
        /// reward per earned star, so the rewards list is expected to hold at least this many
        /// entries.
        /// </summary>
        public const int MaxStarsAmount = 3;

        /// <summary>
        /// Raised from LoadWorld's completion callback with the newly loaded map's description,
        /// after the current map data is set and before the returned promise resolves.
        /// </summary>
        public Action<MapDescription> OnMapDataIsLoaded;

        private IUserModel _userModel;
        private WorldModel _worldModel;

        /// <summary>
        /// Tile data last picked by GetCurrentTileData; the height, star and progression methods
        /// that take no level argument read it.
        /// </summary>
        private TileMapData _currenLevelData;
        private int _currentTiles;
        /// <summary>
        /// Backing value for CurrentYHeight; GetCurrentTileData resets it to 0 whenever a new tile
        /// is picked.
        /// </summary>
        private int _currentRow;
        /// <summary>
        /// Progress state of the picked tile, set only by SetCurrentLevelState, which
        /// IsTileBoughByEnergy also calls.
        /// </summary>
        private TileState _currentLevelState;
        private GameData _gameData;
        private MapDescription _currentMapDescription;
        
        private MapDescription _lastUnlockedMapDataDescription;

        private MapData _currentMapData;
        private MapData _lastUnlockedMapData;
        
        public int MaxEnergyAmount { get; set; }
        public int EnergyPerDuration { get; set; }
        
        private PlayerProgressData playerProgression => _userModel.userData;

        /// <summary>
        /// Until a last unlocked map has been loaded, these fall back to the current map and its
        /// description.
        /// </summary>
        public MapData LastUnlockedMapData => _lastUnlockedMapData ?? _currentMapData;
        public MapDescription LastUnlockedMapDescription => _lastUnlockedMapDataDescription ?? _currentMapDescription;

        public MapData CurrentMapData => _currentMapData;
        public TileState CurrentLevelState => _currentLevelState;
        public TileMapData CurrenLevelData => _currenLevelData;
        public MapDescription CurrentMapDescription => _currentMapDescription;
        public GameData GameData => _gameData;
        public bool IsVIPSubscribed => UserProgression.IsSubscribed;

        public PlayerProgressData UserProgression => _userModel.userData;

        public int CurrentTiles
        {
            get => _currentTiles;
            set => _currentTiles = value;
        }

        public int CurrentYHeight
        {
            get => _currentRow;
            set => _currentRow = value;
        }
        
        public GameModel(IUserModel userModel)
        {
            _userModel = userModel;
        }

        public List<WorldState> GetWorldStates()
        {
            return playerProgression.WorldsPersistence.GetAllWorldStates();
        }

        /// <summary>
        /// Returns the persisted world state for the map, first adding a locked entry when none
        /// exists; the new entry is not saved here.
        /// </summary>
        public WorldState GetWorldState(MapDescription mapDescription)
        {
            if (!playerProgression.WorldsPersistence.ContainsWorld(mapDescription.id))
            {
                playerProgression.WorldsPersistence.AddWorld(new WorldState
                {
                    //Persist only mapName - we need grid size only when actual map is loaded
                    MapId = mapDescription.id,
                    MapName = mapDescription.name,
                    IsMapUnlocked = false
                });
            }

            return playerProgression.WorldsPersistence.GetWorldState(mapDescription.id);
        }

        public TileState GetTileState(string mapId, int xCoord, int zCoord)
        {
            return GetTileState(mapId, new Vector2Int(xCoord, zCoord));
        }

        /// <summary>
        /// Adds the tile state to persisted progress and saves at once, so each call also bumps
        /// CachedId.
        /// </summary>
        public void SaveTile(TileState tileState)
        {
            UserProgression.TilesPersistency.AddTile(tileState);
            SaveUserData();
        }

        public void SaveWorldState(WorldState worldState)
        {
            UserProgression.WorldsPersistence.AddWorld(worldState);
            SaveUserData();
        }

        /// <summary>
        /// Also makes that tile's state the current level state.
        /// </summary>
        public bool IsTileBoughByEnergy(Vector2Int levelPlacement)
        {
            return SetCurrentLevelState(levelPlacement).IsBoughtByEnergy;
        }

        /// <summary>
        /// Looks up the tile's state under ToStringKey(mapId, coords). When the key is missing, an
        /// empty state holding only map id and coords is added to progress first, so the result is
        /// never a missing entry. Nothing is saved.
        /// </summary>
        public TileState GetTileState(string mapId, Vector2Int coords)
        {
            if (!playerProgression.TilesPersistency.ContainsTile(TileState.ToStringKey(mapId, coords)))
            {
                playerProgression.TilesPersistency.AddTile(new TileState
                {
                    //Persist only mapName - we need grid size only when actual map is loaded
                    MapId = mapId,
                    Coords = new Coords2D()
                    {
                        x = coords.x,
                        y = coords.y
                    }
                });
            }

            return playerProgression.TilesPersistency.GetTileState(TileState.ToStringKey(mapId, coords));
        }

        /// <summary>
        /// Same as GetTileState, keyed by the loaded map's Name, which LoadWorld sets to the map
        /// description id, so both methods reach the same entries for the current map.
        /// </summary>
        public TileState GetTileStateInCurrentMap(Vector2Int coords)
        {
            if(!playerProgression.TilesPersistency.ContainsTile(TileState.ToStringKey(_currentMapData.Name, coords)))
            {
                playerProgression.TilesPersistency.AddTile(new TileState
                {
                    //Persist only mapName - we need grid size only when actual map is loaded
                    MapId = _currentMapData.Name,
                    Coords = new Coords2D()
                    {
                        x = coords.x,
                        y = coords.y
                    }
                });
            }

            return playerProgression.TilesPersistency.GetTileState(TileState.ToStringKey(_currentMapData.Name, coords));
        }

        /// <summary>
        /// Reads only from the loaded map; mapId is used just in the log text. Logs and returns
        /// null when no map is loaded, when the tile grid is null, or when a coordinate reaches its
        /// dimension; a 4x3 grid rejects x = 4 or z = 3.
        /// </summary>
        public TileMapData GetTileMapData(string mapId, int xCoord, int zCoord)
        {
            var currentMapData = _currentMapData;
            if (currentMapData == null)
            {
                Debug.LogError($"Could not find map {mapId} in GameModel");
                return null;
            }

            if (currentMapData._tiles == null ||
                currentMapData._tiles.GetLength(0) <= xCoord ||
                currentMapData._tiles.GetLength(1) <= zCoord)
            {
                Debug.LogError(
                    $"Could not find tile at coord {xCoord},{zCoord} in map {mapId} with dimensions {currentMapData._tiles?.GetLength(0)},{currentMapData._tiles?.GetLength(1)}");
                return null;
            }
            
            return currentMapData._tiles[xCoord, zCoord];
        }

        /// <summary>
        /// Must run before any method that reads _gameData.maps.
        /// </summary>
        public void Init(TextAsset gameData)
        {
            _gameData = JsonUtil.Deserialize<GameData>(gameData.text);
        }


        /// <summary>
        /// Makes the tile at x,y the current level data and resets the current row to 0, so row
        /// checks start from the bottom layer of the newly picked tile.
        /// </summary>
        public TileMapData GetCurrentTileData(int x, int y)
        {
            _currenLevelData = _currentMapData._tiles[x, y];
            _currentRow = 0;

            return _currenLevelData;
        }

        public TileMapData GetCurrentTileData(Vector2Int coords)
        {
            return GetCurrentTileData(coords.x, coords.y);
        }

        /// <summary>
        /// Keeps persisted worlds only when at least one exists and their count equals the
        /// configured map count. Otherwise it rebuilds them: each map's JSON is parsed to read its
        /// required stars, and the world starts unlocked when the player's total stars reach that
        /// number. With 15 stars, a map needing 10 is unlocked and one needing 20 is locked.
        /// </summary>
        public void InitializeWorldsPersistence()
        {
            var worldStates = playerProgression.WorldsPersistence.GetAllWorldStates();
            if (worldStates.Count > 0 && worldStates.Count == _gameData.maps.Count)
            {
                return;
            }

            // If the persisted worlds don't match the configured maps, clear them - the updated data will be saved
            playerProgression.WorldsPersistence.ClearWorlds();
            
            foreach (var map in _gameData.maps)
            {
                MapData mapData = JsonUtil.Deserialize<MapData>(GameLogic.instance.WorldsAccess.FirstOrDefault((wa) => wa.Id == map.id).JsonAsset.text);
                mapData.Name = map.id;

                //Persist only mapName - we need grid size only when actual map is loaded
                playerProgression.WorldsPersistence.AddWorld(new WorldState
                {
                    MapId = map.id,
                    MapName = map.name,
                    IsMapUnlocked = GameManager.instance.GetAllStars() >= mapData.RequiredStarsAmount,
                    RequiredStars = mapData.RequiredStarsAmount
                });
            }
        }


        /// <summary>
        /// Needs at least one unlocked world, since Last throws when none match. The last unlocked
        /// map's JSON is parsed and its description looked up when nothing is cached yet or when
        /// the cached map differs from that world.
        /// </summary>
        public void InitLastUnlockedMap()
        {
            var worldAccesses = GameLogic.instance.WorldsAccess;
            var lastUnlockedWorld =
                playerProgression.WorldsPersistence.GetAllWorldStates().Last(w => w.IsMapUnlocked);
           
            if (lastUnlockedWorld != null && _lastUnlockedMapData == null ||
                lastUnlockedWorld.MapId != _lastUnlockedMapData.Name)
            {
                _lastUnlockedMapData = JsonUtil.Deserialize<MapData>(worldAccesses.
                    FirstOrDefault((wa) => wa.Id == lastUnlockedWorld.MapId).JsonAsset.text);
                _lastUnlockedMapDataDescription = _gameData.maps.FirstOrDefault(md => md.id == lastUnlockedWorld.MapId);
            }
        }

        /// <summary>
        /// Stops the running map render, then resolves the map by id. An unknown or empty id falls
        /// back to the first configured map. The JSON is parsed asynchronously. The callback starts
        /// rendering the new map, stores it under the description id, raises OnMapDataIsLoaded,
        /// refreshes the last unlocked map as InitLastUnlockedMap does, and only then resolves the
        /// returned promise.
        /// </summary>
        public IPromise<MapData> LoadWorld(string mapName = "")
        {
            ColorGarden.TileImageProvider.instance.EndMapRender();
            _currentMapDescription = _gameData.maps.FirstOrDefault(md => md.id == mapName);
            if (_currentMapDescription == null)
            {
                _currentMapDescription = _gameData.maps.First();
            }

            var worldAccesses = GameLogic.instance.WorldsAccess;
            var mapRawData = worldAccesses.FirstOrDefault((wa) => wa.Id == _currentMapDescription.id).JsonAsset.text;
            var mappromise = new Promise<MapData>();
            JsonUtil.DeserializeAsync<MapData>(mapRawData, true).Done((data) =>
            {
                ColorGarden.TileImageProvider.instance.StartMapRender(data);
                _currentMapData = data;
                _currentMapData.Name = _currentMapDescription.id;
                OnMapDataIsLoaded.Invoke(_currentMapDescription);
                
                var lastUnlockedWorld =
                    playerProgression.WorldsPersistence.GetAllWorldStates().Last(w => w.IsMapUnlocked);
           
                if (lastUnlockedWorld != null && _lastUnlockedMapData == null ||
                    lastUnlockedWorld.MapId != _lastUnlockedMapData.Name)
                {
                    _lastUnlockedMapData = JsonUtil.Deserialize<MapData>(worldAccesses.
                        FirstOrDefault((wa) => wa.Id == lastUnlockedWorld.MapId).JsonAsset.text);
                    _lastUnlockedMapDataDescription = _gameData.maps.FirstOrDefault(md => md.id == lastUnlockedWorld.MapId);
                }
                
                
                mappromise.Resolve(data);
            });
            return mappromise;
        }

        /// <summary>
        /// Moves to the next configured map with wrap-around; with 3 maps, index 2 becomes
        /// Repeat(3, 3) = 0. An unknown current map gives IndexOf -1, so this moves to index 0.
        /// </summary>
        public void LoadNextWorld()
        {
            var newIndex = (int) Mathf.Repeat(_gameData.maps.IndexOf(_currentMapDescription) + 1,
                _gameData.maps.Count);
            LoadWorld(_gameData.maps[newIndex].id);
        }

        /// <summary>
        /// Moves back with wrap-around; with 3 maps, index 0 becomes Repeat(-1, 3) = 2.
        /// </summary>
        public void LoadPrevWorld()
        {
            var newIndex = (int) Mathf.Repeat(_gameData.maps.IndexOf(_currentMapDescription) - 1,
                _gameData.maps.Count);
            LoadWorld(_gameData.maps[newIndex].id);
        }

        /// <summary>
        /// Counts the cells in one horizontal layer (fixed y) whose block Id is non-zero, so empty
        /// cells are not counted.
        /// </summary>
        public int GetAllBlocksForHeightLevel(int heightLevel, TileMapData levelData)
        {
            int blocksCount = 0;

            for (int x = 0; x < levelData.Width; x++)
            {
                for (int z = 0; z < levelData.Depth; z++)
                {
                    if (levelData._blocks[x, heightLevel, z].Id != 0)
                    {
                        blocksCount++;
                    }
                }
            }

            return blocksCount;
        }

        /// <summary>
        /// Walks every cell of the level and, for each position not yet drawn in the tile state,
        /// adds the block's name to the result. Positions whose block id has no data in
        /// BlockManager are skipped, which leaves out empty cells when id 0 has no entry.
        /// </summary>
        public MissingBlocks GetMissingBlocks(TileState tileState, TileMapData levelData)
        {
            MissingBlocks data = new MissingBlocks();
            for (int y = 0; y < levelData.Height; y++)
            {
                for (int x = 0; x < levelData.Width; x++)
                {
                    for (int z = 0; z < levelData.Depth; z++)
                    {
                        var blockId = levelData._blocks[x, y, z].Id;
                        if (!tileState.ContainsBlock(new Vector3Int(x, y, z)))
                        {
                            var blockData = BlockManager.instance.GetBlockData(blockId);
                            if (blockData != null)
                            {
                                data.AddMapTile(blockData.Name);
                            }
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Subtracts CurrentTiles from the current row's block total and compares the rest with
        /// half that total, using integer division. With 10 blocks and CurrentTiles 4, 6 &gt;= 5
        /// gives true; with 11 blocks, half is 5.
        /// </summary>
        public bool IsHalfOfRowAlreadyCompleted()
        {
            return (GetAllBlocksForHeightLevel(CurrentYHeight, CurrenLevelData) - CurrentTiles) >=
                   (GetAllBlocksForHeightLevel(CurrentYHeight, CurrenLevelData) / 2);
        }

        /// <summary>
        /// Counts drawn blocks whose y equals the given layer by scanning the state's drawn list.
        /// </summary>
        public int GetAllAlreadyColoredBlocksForHeightLevel(int heightLevel, TileMapData levelData,
            TileState levelState)
        {
            int blocksCount = 0;

            foreach (var block in levelState.BlocksAlreadyDrawn)
            {
                if (block.y == heightLevel)
                {
                    blocksCount++;
                }
            }

            return blocksCount;
        }

        public int GetCurrentLevelAllRemainingBlocksForHeightLevel(int heightLevel)
        {
            return GetAllBlocksForHeightLevel(heightLevel, CurrenLevelData) -
                   GetAllAlreadyColoredBlocksForHeightLevel(heightLevel, CurrenLevelData, CurrentLevelState);
        }

        /// <summary>
        /// Counts the blocks still missing from the top layer (Height - 1).
        /// </summary>
        private int GetAllRemainingBlocksForHeightLevel(TileMapData levelData, TileState levelState)
        {
            var height = levelData.Height - 1;
            return GetAllBlocksForHeightLevel(height, levelData) -
                   GetAllAlreadyColoredBlocksForHeightLevel(height, levelData, levelState);
        }

        /// <summary>
        /// Half of the top layer's block count, using integer division; 9 blocks gives 4.
        /// </summary>
        private int GetRemainingBlocksForSecondStar(TileMapData levelData)
        {
            return GetAllBlocksForHeightLevel(levelData.Height - 1, levelData) / 2;
        }

        /// <summary>
        /// Returns 0 when block energy is empty. Otherwise the full strategy gets the top layer's
        /// remaining blocks, along with paid coins and decoration cost, and a non-zero result is
        /// returned as is. Only when that gives 0 is the second-star strategy tried on half the top
        /// layer's total.
        /// </summary>
        public int GetRecommendedStarsAmountForLevel(TileMapData levelData, TileState levelState)
        {
            if (GameManager.instance.GetBlockEnergy().Amount == 0)
            {
                return 0;
            }

            var recommend = new RecommendedStarsManager();
            var remainingBlocksForThirdStar = GetAllRemainingBlocksForHeightLevel(levelData, levelState);

            recommend.RecommendStarsWay =
                new FullRecommendedStars(GameManager.instance.GetPaidCoinsAmount(), levelData.DecorationCost);
            recommend.ExecuteRecommendWay(remainingBlocksForThirdStar);

            if (recommend.RecommendedStarsAmount != 0)
            {
                return recommend.RecommendedStarsAmount;
            }

            var remainingBlocksForSecondStar = GetRemainingBlocksForSecondStar(levelData);

            recommend.RecommendStarsWay =
                new SecondRecommendedStar(GameManager.instance.GetPaidCoinsAmount(), levelData.DecorationCost);
            recommend.ExecuteRecommendWay(remainingBlocksForSecondStar);

            return recommend.RecommendedStarsAmount;
        }

        public TileState SetCurrentLevelState(Vector2Int levelPlacement)
        {
            _currentLevelState = GetTileState(_currentMapDescription.id, levelPlacement);
            return _currentLevelState;
        }


        /// <summary>
        /// Stores the star count and sums the first `stars` harvesting rewards; with stars 2 and
        /// rewards [10, 20, 30], the harvest amount is 30.
        /// </summary>
        public void UpdateEarnedStarsAndHarvesting(int stars)
        {
            var coins = 0;
            CurrentLevelState.EarnedStars = stars;
            for (int i = 0; i < CurrentLevelState.EarnedStars; i++)
            {
                coins += CurrenLevelData.HarvestingRewards[i];
            }

            CurrentLevelState.StarsHarvestingAmount = coins;
        }

        /// <summary>
        /// Layers 0 and 1 are averaged and weighted by one third, and layers 2 and up are pooled
        /// and weighted by two thirds. With layer 0 at 4/8, layer 1 at 8/8 and upper layers at
        /// 10/20: (0.5 + 1) * 0.3333 / 2 = 0.25, plus 0.5 * 0.6666 = 0.333, about 0.583.
        /// </summary>
        public float CalculateStarProgression()
        {
            var starValue = 0.3333f;
            var alreadyColoredAtLog0 = (float) GetAllAlreadyColoredBlocksForHeightLevel(0, CurrenLevelData,
                CurrentLevelState);
            var blocksAtLog0 = (float) GetAllBlocksForHeightLevel(0, CurrenLevelData);
            var alreadyColoredAtLog1 = (float) GetAllAlreadyColoredBlocksForHeightLevel(1, CurrenLevelData,
                CurrentLevelState);
            var blocksAtLog1 = (float) GetAllBlocksForHeightLevel(1, CurrenLevelData);

            var sum = (alreadyColoredAtLog0 / blocksAtLog0 + alreadyColoredAtLog1 / blocksAtLog1) * starValue / 2;

            var topLogsBlocks = 0f;
            var topLogsColored = 0f;
            for (int i = 2; i < _currenLevelData.Height; i++)
            {
                topLogsBlocks += GetAllBlocksForHeightLevel(i, CurrenLevelData);
                topLogsColored +=
                    GetAllAlreadyColoredBlocksForHeightLevel(i, CurrenLevelData, CurrentLevelState);
            }

            var result = topLogsColored / topLogsBlocks * starValue * 2;
            return sum + result;
        }

        /// <summary>
        /// Hands the loaded data to PlayerProgression before pointing the user model at it, so both
        /// hold the same progress.
        /// </summary>
        public void SetUserData(PlayerProgressData loadedData)
        {
            PlayerProgression.SetPlayerProgressData(loadedData);
            _userModel.userData = loadedData;
        }

        /// <summary>
        /// Bumps CachedId before each save; does nothing while no progress is loaded.
        /// </summary>
        public void SaveUserData()
        {
            if (UserProgression != null)
            {
                UserProgression.CachedId++;
                PlayerProgression.SavePlayerProgress();
            }
        }

        /// <summary>
        /// Checks a fixed 2x2 grid of tiles in the named map; the first tile that is not completed
        /// ends the check with false. Missing tile states are created empty by GetTileState along
        /// the way.
        /// </summary>
        public bool IsTutorialMapCompleted(string tutorialName)
        {
            var worldSize = 2;
            for (int i = 0; i < worldSize; i++)
            {
                for (int j = 0; j < worldSize; j++)
                {
                    if (!GetTileState(tutorialName, i, j).IsTileCompleted())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
