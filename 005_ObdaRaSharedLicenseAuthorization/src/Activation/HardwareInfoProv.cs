namespace ObdaRa.Shared.License.Authorization.Activation {
    /// <summary>
    /// Source of the identifiers of the computer's hardware parts.
    /// </summary>
    internal abstract class HardwareInfoProv {
        public HardwareInfoList GetHardwareInfo(HardwarePart part) {
            return OnGetHardwareInfo(part);
        }

        /// <summary>
        /// True when reading the parts ahead would pay off; only a cache that is still empty says
        /// so.
        /// </summary>
        public virtual bool ShouldInitCache() {
            return false;
        }

        protected abstract HardwareInfoList OnGetHardwareInfo(HardwarePart part);
    }
}
