/*
 * Extends IBasicExecutionStrategies with retry wrappers around async work: one takes a reconnect
 * popup view for missing internet, one calls a handler on a chosen exception type, and one targets
 * auth exceptions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Game.BELBEREL_Engine.Scripts.Common;

namespace Infra.Communication.Strategy
{
	public interface IExecutionStrategies : IBasicExecutionStrategies
	{
		Task RetryIfNoInternetWithReconnectPopup(Func<Task> funcOfTask, IView popup, CancellationToken token);

		/// <summary>
		/// maximumRetries defaults to 1 and a defaultValue of T is required; only the auth variant
		/// makes the token optional.
		/// </summary>
		Task<T> RetryOnException<T, TException>(Func<Task<T>> funcOfTask, Func<TException, Task> funcOnException,
			T defaultValue, CancellationToken cancellationToken, int maximumRetries = 1) where TException : Exception;

		Task<T> RetryOnAuthException<T, TException>(Func<Task<T>> funcOfTask, T defaultValue,
			CancellationToken cancellationToken = default, int maximumRetries = 1) where TException : Exception;
	}
}
