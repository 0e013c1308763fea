namespace Dortalix.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The scopes opened under each shared request key, newest last. A key is dropped once its last
    /// scope is disposed.
    /// </summary>
    internal class ScopeRegister<T> where T : class, IDisposable
    {
        private Dictionary<Guid, Stack<T>> _Scopes = new Dictionary<Guid, Stack<T>>();

        public void Push(Guid key, T scope)
        {
            Stack<T> scopes;
            if (!_Scopes.TryGetValue(key, out scopes))
            {
                scopes = new Stack<T>();
                _Scopes.Add(key, scopes);
            }
            scopes.Push(scope);
        }

        /// <summary>
        ///     The newest scope under the key, or null.
        /// </summary>
        public T Peek(Guid key)
        {
            Stack<T> scopes;
            return _Scopes.TryGetValue(key, out scopes) ? scopes.Peek() : null;
        }

        /// <summary>
        ///     Disposes the newest scope under the key, if there is one.
        /// </summary>
        public void DisposeNewest(Guid key)
        {
            Stack<T> scopes;
            if (!_Scopes.TryGetValue(key, out scopes))
                return;

            scopes.Pop().Dispose();
            if (scopes.Count == 0)
                _Scopes.Remove(key);
        }
    }
}
