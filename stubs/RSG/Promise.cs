// Stand-in for the RSG promises library: a promise of a value, resolved or rejected once, whose
// Done callback runs when it resolves (at once if it already has).
using System;

namespace RSG
{
    public interface IPromise<T>
    {
        void Done(Action<T> onResolved);
    }

    public class Promise<T> : IPromise<T>
    {
        private bool _isResolved;
        private T _value;
        private Exception _error;
        private Action<T> _onResolved;

        public void Resolve(T value)
        {
            if (_isResolved || _error != null) throw new InvalidOperationException("Promise already settled.");
            _isResolved = true;
            _value = value;
            _onResolved?.Invoke(value);
            _onResolved = null;
        }

        public void Reject(Exception error)
        {
            if (_isResolved || _error != null) throw new InvalidOperationException("Promise already settled.");
            _error = error;
            Console.Error.WriteLine($"Promise rejected: {error}");
        }

        public void Done(Action<T> onResolved)
        {
            if (_isResolved) onResolved(_value);
            else if (_error == null) _onResolved += onResolved;
        }
    }
}
