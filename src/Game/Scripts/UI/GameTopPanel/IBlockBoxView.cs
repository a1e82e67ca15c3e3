/*
 * Block energy box view: a Bezier point target with time text and an energy count, plus a method
 * taking the time span until the next energy.
 */
using System;

using Infra.AudioManager;

namespace Game.Scripts.UI.GameTopPanel
{
	public interface IBlockBoxView : IBesierPointable, IViewAudioRequester
	{
		event Action AddMoreCoinsClicked;
		string TimeValue { get; set; }
		int BlockEnergyAmount { get; set; }

		void UpdateNextEnergyTimer(TimeSpan timeSpan);
	}
}
