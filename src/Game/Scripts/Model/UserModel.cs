/*
 * Wraps the player's progress data. VIP status and star count are read from it, and SetUserData
 * must run before any member touches userData. AddStars increments the stored count, then bumps
 * CachedId and saves through PlayerProgression. It does not raise StarsChanged, which fires only
 * through InvokeStarsChanged.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Meta;

namespace Game.Scripts.Model
{
    public class UserModel : IUserModel
    {
        public PlayerProgressData userData { get; set; }

        public event Action StarsChanged;

        public bool IsVIPSubscribed => userData.IsSubscribed;

        public int StarsCollected => userData.StarsCollected;

        public uint SessionIndex
        {
            get => userData.SessionIndex;
            set => userData.SessionIndex = value;
        }

        public void SetUserData(PlayerProgressData data)
        {
            userData = data;
        }

        public void AddStars(int amount)
        {
            userData.StarsCollected += amount;
            SaveUserData();
        }

        public void InvokeStarsChanged()
        {
            StarsChanged?.Invoke();
        }

        private void SaveUserData()
        {
            userData.CachedId++;
            PlayerProgression.SavePlayerProgress();
        }
    }
}
