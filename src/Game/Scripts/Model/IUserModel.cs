/*
 * User state: VIP subscription flag, collected stars with a change event, session index and player
 * progress data, plus a method to add stars.
 */
using System;

using Assets.Core.HyperEngine.Scripts.Meta;

namespace Game.Scripts.Model
{
	public interface IUserModel
	{
		event Action StarsChanged;

		bool IsVIPSubscribed { get; }

		int StarsCollected { get; }

		uint SessionIndex { get; set; }

		PlayerProgressData userData { get; set; }

		void SetUserData(PlayerProgressData data);

		void AddStars(int amount);

		void InvokeStarsChanged();
	}
}
