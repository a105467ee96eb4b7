namespace ObdaRa.Shared.License.Authorization.Activation {
    /// <summary>
    /// Default is a licence bound to one computer, Ticket a licence borrowed for a limited time,
    /// Server a licence for a licence server. Old-version codes are always Default (1).
    /// </summary>
    internal enum ActivationCodeType {
        Unknown = 0,
        Default = 1,
        Ticket = 2,
        Server = 3
    }
}
