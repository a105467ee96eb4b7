namespace ObdaRa.Shared.License.Authorization {
    /// <summary>
    /// The way a licence is held. The public storage keeps the member name, and the licence window
    /// sorts its entries by the numeric value, so names and order are fixed.
    /// </summary>
    public enum AuthMethod {
        None,
        Trial,
        Activation,
        Dongle,
        Ini
    }
}
