namespace ObdaRa.Shared.License.Authorization.Activation {
    /// <summary>
    /// The parts of the computer a hardware code is made of, two code bytes each.
    /// </summary>
    internal enum HardwarePart {
        Processor,
        BaseBoard,
        SystemVolume
    }
}
