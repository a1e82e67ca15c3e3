using System.Threading;
using System.Threading.Tasks;

namespace Infra.Core
{
    /// <summary>
    /// A service the start initialises before the game runs; the token is cancelled when the game
    /// stops.
    /// </summary>
    public interface IService
    {
        Task Initialize(CancellationToken stopToken);
    }
}
