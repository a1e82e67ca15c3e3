/*
 * Wraps a deferred API-response call with execution parameters, yielding the same response type.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Conveyor
{
    public interface IRequestConveyorStep
    {
        Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams);
    }
}
