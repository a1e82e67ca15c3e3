/*
 * Contracts for a service that reports availability and plays a video, and a reward offer.
 */
using System.Threading.Tasks;

namespace Infra.AdVideoReward
{
    public interface IVideoRewardService
    {
        bool HasRewardedVideoAvailable { get; }
        Task<bool> PlayVideo();
    }

    public interface IVideoReward
    {
        bool CanPlayVideo { get; }
        Task<bool> ShowVideo();
    }
}
