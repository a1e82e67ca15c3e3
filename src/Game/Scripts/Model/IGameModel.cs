/*
 * Game model contract covering game data, energy settings, the current map and tile state,
 * per-tile and per-world persistence, and player progress. GameLogic casts its injected instance
 * to the concrete GameModel. TileManager reads tile state through GetTileState with a map name and
 * x and z values. The two GetTileState overloads take either a Vector2Int or separate x and z
 * values.
 */
using Assets.Core.HyperEngine.Scripts.Meta;

using ColorGarden;

using Core.HyperEngine.Scripts.Engine;

using Game.BELBEREL_Engine.Scripts.Data;

using UnityEngine;

namespace Game.Scripts.Model
{
	public interface IGameModel
	{
		GameData GameData { get; }

		int MaxEnergyAmount { get; set; }

		int EnergyPerDuration { get; set; }

		MapDescription CurrentMapDescription { get; }

		void SetUserData(PlayerProgressData loadedData);

		void SaveUserData();

		PlayerProgressData UserProgression { get; }

		TileState CurrentLevelState { get; }

		TileState SetCurrentLevelState(Vector2Int levelPlacement);

		void InitializeWorldsPersistence();

		TileState GetTileState(string mapId, Vector2Int coords);

		TileState GetTileState(string mapId, int xCoord, int zCoord);

		WorldState GetWorldState(MapDescription mapDescription);

		void SaveTile(TileState tileState);

		void SaveWorldState(WorldState worldState);

		void InitLastUnlockedMap();

		bool IsTileBoughByEnergy(Vector2Int levelPlacement);

		Assets.Game.BELBEREL_Engine.Scripts.Data.MapData LastUnlockedMapData { get; }

		int CurrentYHeight { get; }

		bool IsTutorialMapCompleted(string tutorialName);

		Assets.Game.BELBEREL_Engine.Scripts.Data.MapData CurrentMapData { get; }
	}
}
