/*
 * Game manager contract exposing events for energy updates, VIP purchase, star animation and
 * adding, resource upgrades, boost reset and economy sync. It also provides paid coins and block
 * energy, and sets the subscription.
 */
using System;

using Assets.Core.HyperEngine.Scripts.Meta;

using Infra.AtoB;

public interface IGameManager
{
	event Action<string, string, int> UpdatedEnergyAmount;
	event Action VipPurchaseCompleted;
	event Action<AtoBDataBase> AnimateStars;
	event Action UpgradeGameResources;
	event Action ResetBoost;
	event Action<int> DoAddStars;
	event Action DoSyncEconomy;

	PaidCoins GetPaidCoins();
	BlockEnergy GetBlockEnergy();

	void SetSubscription(bool subscribed);
}
