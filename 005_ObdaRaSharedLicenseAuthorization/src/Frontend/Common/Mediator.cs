namespace ObdaRa.Shared.License.Authorization.Frontend.Common
{
    using System.Collections.Generic;
    using ObdaRa.Shared.License.Authorization.Frontend.Contract;

    /// <summary>
    /// Hands a message to every sink subscribed to it, in subscription order, and tells whether
    /// any of them handled it.
    /// </summary>
    internal class Mediator<T> : IMediator<T>
    {
        private readonly Dictionary<T, List<IMediatorSink<T>>> sinks = new Dictionary<T, List<IMediatorSink<T>>>();

        public void Subscribe(T message, IMediatorSink<T> sink)
        {
            List<IMediatorSink<T>> messageSinks;
            if (!sinks.TryGetValue(message, out messageSinks))
            {
                messageSinks = new List<IMediatorSink<T>>();
                sinks.Add(message, messageSinks);
            }
            messageSinks.Add(sink);
        }

        public bool Notify(T message, object param)
        {
            List<IMediatorSink<T>> messageSinks;
            if (!sinks.TryGetValue(message, out messageSinks))
                return false;

            bool handled = false;
            // A copy, so a sink may subscribe while it is notified.
            foreach (IMediatorSink<T> sink in messageSinks.ToArray())
                handled |= sink.OnNotify(message, param);

            return handled;
        }
    }
}
