/*
 * Mirrors IPlayerDataApi's save and load, adding a CancellationToken to each and returning the
 * same SetPlayerDataResponse and PlayerDataResponse types.
 */
using System.Threading;
using System.Threading.Tasks;
using ColorGarden.Dto.PlayerData;

namespace ColorGarden.Player
{
    public interface IUserDataService
    {
        Task<SetPlayerDataResponse> SaveUserData(Assets.Core.HyperEngine.Scripts.Meta.PlayerProgressData data, CancellationToken stopToken);
        Task<PlayerDataResponse> GetUserData(CancellationToken stopToken);
    }
}
