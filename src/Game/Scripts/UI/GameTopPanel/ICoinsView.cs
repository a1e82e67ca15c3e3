/*
 * Coins view that is also a Bezier point target and audio requester. It shows the coin amount, the
 * rate per minute, a harvest timer and a collect button. It raises events for buying more coins or
 * collecting harvested coins.
 */
using System;

using Infra.AudioManager;

using UnityEngine;

namespace Game.Scripts.UI.GameTopPanel
{
	public interface ICoinsView : IBesierPointable, IViewAudioRequester
	{
		event Action AddMoreCoinsClicked;
		event Action CollectHarvestedCoinsClicked;

		RectTransform CollectButton { get; }
		double CoinAmount { set; }
		double CoinPerMin { set; }

		void SetReadyToCollect(bool isReadyToCollect);
		void SetReadyToCollectValue(double value);
		void UpdateTimerView(TimeSpan timeSpan);
		void CollectHarvestedCoins();
	}
}
