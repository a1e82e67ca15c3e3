/*
 * Top panel view holding coins, energy and stars, whose visibility SetVisibleOfComponent toggles
 * per TopPanelComponentType. It raises events to attempt tile access, to open a tile popup or a
 * map unlock animation, and to update energy with a type and a trigger source string.
 * TileManager.LoadMap calls HandleLockedMap on the concrete TopPanelView after every map load.
 * PrepareDataToAnimate builds AtoB data for a reward prefab, count and RewardType, and the view
 * exposes Bezier points for the coins and the block box.
 */
using System;
using ColorGarden;
using Infra.AtoB;
using Infra.AudioManager;
using UnityEngine;
using BlockEnergyType = Assets.Core.HyperEngine.Scripts.Meta.BlockEnergyType;
using WorldState = Core.HyperEngine.Scripts.Engine.WorldState;

namespace Game.Scripts.UI.GameTopPanel
{
	public enum TopPanelComponentType
	{
		COINS,
		ENERGY,
		STARS
	}

	public interface ITopPanelView : IViewAudioRequester
	{
		event Action<Vector2Int, bool> AttemptTileAccess;
		event Action<Vector2Int> OpenTilePopup;
		event Action<string> OpenMapUnlockAnimationPopup;
		event Action DoUpdate;
		event Action<int, BlockEnergyType, string> DoUpdateEnergy;
		
		WorldState NextUnlockWorld { get; }
		
		BesierPointInput CoinsBesierPoint { get; }
		
		BesierPointInput BlockBoxBesierPoint { get; }

		void SetActive(bool value);
		void HandleLockedMap();
		void AttemptAcquireTileAccess(Vector2Int coords, bool spendEnergy);
		void ShowCurrencyBar(bool show);
		void UpdateCoinsAmount(double coinsAmount);
		bool CheckIsNextWorldAvailable();
		void SetStars(int amount);
		void UpdateEnergyAmount(int energyAmount, BlockEnergyType blockEnergyType, string triggeredBy);
		AtoBDataExtended PrepareDataToAnimate(GameObject rewardPrefab, int count, RewardType type);
		void UpdateCoinsAmountView(double coinsAmount);
		void SetVisibleOfComponent(TopPanelComponentType type, bool visible);
		
		void HideAllComponents();
		
		bool TryGoToTile(Vector2Int coords, bool shouldOpenPopup = true);
	}
}
