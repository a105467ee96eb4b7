namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    internal interface IMediatorSink<T>
    {
        /// <summary>
        /// Returns true when the message is handled, e.g. when a Closing message must keep the
        /// window open.
        /// </summary>
        bool OnNotify(T message, object param);
    }
}
