namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    /// <summary>
    /// Passes messages between the view models of one dialog. Notify tells whether a sink handled
    /// the message.
    /// </summary>
    internal interface IMediator<T>
    {
        bool Notify(T message, object param);
        void Subscribe(T message, IMediatorSink<T> sink);
    }
}
