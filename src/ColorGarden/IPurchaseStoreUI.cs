/*
 * Defines the reward kinds a purchase can grant, and a store UI that opens, closes and reports
 * purchases with a reward kind and a long amount.
 */
using System;

using Infra.AudioManager;

namespace ColorGarden
{
    public enum RewardType
    {
        Coin,
        Energy
    }

    public interface IPurchaseStoreUI : IViewAudioRequester
    {
        event Action Closed;

        event Action<RewardType, long> Purchased;

        void Open();

        void Close();
    }
}
