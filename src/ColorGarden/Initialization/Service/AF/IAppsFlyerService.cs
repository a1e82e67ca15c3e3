/*
 * Exposes AppsFlyer conversion data asynchronously and the AppsFlyer id synchronously.
 */
using System.Threading.Tasks;

namespace ColorGarden.Initialization.Service.AF
{
    public interface IAppsFlyerService
    {
        Task<AppsflyerConversionData> GetAppsflyerConversionData();
        string GetAppsFlyerId();
    }
}
