namespace ObdaRa.Shared.License.Authorization.Activation {
    /// <summary>
    /// The value is written into the code's format nibble and becomes the VerAuth part of the
    /// serial number, so Old must stay 1 and New 2.
    /// </summary>
    internal enum ActivationCodeVersion {
        Unknown = 0,
        Old = 1,
        New = 2
    }
}
