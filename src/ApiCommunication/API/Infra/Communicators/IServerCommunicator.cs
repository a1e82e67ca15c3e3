/*
 * Contract for a named communicator that turns response data, fetched per requested type through a
 * delegate, into uniform responses.
 */
using System;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Communicators
{
    public interface IServerCommunicator
    {
        bool SupportsErrorResponse { get; }
        string Name { get; }

        UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate);

        UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate);
    }
}
