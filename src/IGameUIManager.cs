/*
 * Game UI manager contract: a star-arrival event, a cancellable level-complete animation Task, a
 * gradient color, top panel stars and exit.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using UnityEngine;

public interface IGameUIManager
{
	event Action<int> StarArrived;

	Task ShowLevelCompleteAnimation(CancellationToken stopToken);

	void SetGradientBottomColor(Color gradient);

	void UpdateTopPanelStars(int count);

	void ExitGame();
}
