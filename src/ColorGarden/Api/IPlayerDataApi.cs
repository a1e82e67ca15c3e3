/*
 * Contract for loading player data and saving player progress, each as a task of its response
 * type.
 */
using System.Threading.Tasks;
using ColorGarden.Dto.PlayerData;

namespace ColorGarden.Api
{
    public interface IPlayerDataApi
    {
        Task<PlayerDataResponse> GetData();
        Task<SetPlayerDataResponse> SetData(Assets.Core.HyperEngine.Scripts.Meta.PlayerProgressData data);
    }
}
