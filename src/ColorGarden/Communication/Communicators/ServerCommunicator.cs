using System;
using ApiCommunication.API.Infra.Communicators;
using ApiCommunication.Network;

namespace ColorGarden.Communication.Communicators
{
    /// <summary>
    /// One part of the game server, named by the first segment of its RPC paths. It answers with the
    /// response object itself, or, for an error, with {errorCode, errorMessage}.
    /// </summary>
    public class ServerCommunicator : IServerCommunicator
    {
        public static readonly ServerCommunicator Authentication = new ServerCommunicator("auth");
        public static readonly ServerCommunicator UserData = new ServerCommunicator("user");

        public ServerCommunicator(string name)
        {
            Name = name;
        }

        public bool SupportsErrorResponse => true;
        public string Name { get; }

        public UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            return new UniformResponse<T> { Data = (T)responseDataDelegate(typeof(T)) };
        }

        public UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            return (UniformResponse<T>)responseDataDelegate(typeof(UniformResponse<T>));
        }
    }
}
